/*
 * A pop-up HUD that enables as many child buttons as LevelState.cantButtonsSquareHUD says. It
 * closes itself when a click lands on nothing that carries its own tag. It also stores one spawn
 * object, which SetSpawnInChildrens sets and GetSpawnInFather returns.
 */
using UnityEngine;

public class SquareHUD : MonoBehaviour
{
    public static SquareHUD SquareHUDInstance;

    int cantButtonsActives;
    GameObject spawn;
    LevelState levelState;

    private void Start()
    {
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
        cantButtonsActives = LevelState.cantButtonsSquareHUD;
        // Children are enabled in order, so the first cantButtonsActives children are the visible
        // ones; GetChild throws if the count exceeds childCount.
        for (int i = 0; i < cantButtonsActives; i++)
        {
            transform.GetChild(i).gameObject.SetActive(true);
        }
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0) && !levelState.gamePaused && !levelState.GetWinConditionState() && !levelState.GetLooseConditionState())
        {
            Vector2 touchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // A RaycastAll with zero direction returns every 2D collider under the click point.
            RaycastHit2D[] hit = Physics2D.RaycastAll(touchPos, Vector2.zero);

            // A click on any collider tagged like this object keeps the HUD open; any other click,
            // empty space included, destroys it.
            if (!IsHItTag(hit, this.gameObject.tag))
            {
                Destroy(gameObject);
            }
        }
    }

    private bool IsObjectHit(RaycastHit2D[] hit, GameObject aObject)
    {
        for (int i = 0; i < hit.Length; i++)
        {
            if (hit[i].collider.gameObject == aObject.gameObject)
            {
                return true;
            }
        }
        return false;
    }

    private bool IsHItTag(RaycastHit2D[] hit, string aTag)
    {
        for (int i = 0; i < hit.Length; i++)
        {
            // Matches on tag, not on the object itself, so any object with the same tag counts as
            // a hit.
            if (hit[i].collider.tag == aTag)
            {
                return true;
            }
        }
        return false;
    }

    public void SetSpawnInChildrens(GameObject aSpawn)
    {
        spawn = aSpawn;
    }

    public GameObject GetSpawnInFather()
    {
        return spawn;
    }

    public void DestroyHUD()
    {
        Destroy(gameObject);
    }
}
