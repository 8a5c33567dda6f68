using UnityEngine;

/// <summary>
/// Pop-up for a newly unlocked unit. It holds the game paused until its collider is clicked, then
/// unpauses and removes itself.
/// </summary>
public class ShowNewUnity : MonoBehaviour
{
    public Sprite[] spritesUnitys;
    private SpriteRenderer sprite;
    private LevelState levelState;

    private void Awake()
    {
        sprite = GetComponent<SpriteRenderer>();
    }      

    // Start is called before the first frame update
    void Start()
    {
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
    }

    // Update is called once per frame
    void Update()
    {
        // Reapplied every frame so the pause holds, except while the pause menu is open.
        if (!levelState.gamePaused && !levelState.showMenuPause)
        {
            levelState.gamePaused = true;
        }

        if (Input.GetMouseButtonDown(0))
        {
            // obtenemos el punto de click en la pantalla y lo convertimos a coordenadas del mundo.
            Vector2 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // hacemos un recast con las ocordenadas recividas.
            RaycastHit2D[] hit = Physics2D.RaycastAll(mousePosition, Vector2.zero);
            
            if (IsHItTag(hit, "ShowNewUnity"))
            {
                ExitNewUnity();
            }
        }
    }

    private bool IsHItTag(RaycastHit2D[] hit, string aTag)
    {
        for (int i = 0; i < hit.Length; i++)
        {
            if (hit[i].collider.tag == aTag)
            {
                return true;
            }
        }

        return false;
    }

    public void SetInfoUnity(int aID)
    {
        // aID is 1-based, so ID 1 shows spritesUnitys[0].
        sprite.sprite = spritesUnitys[aID - 1];
    }

    public void ExitNewUnity()
    {
        // Closes only when the pause menu is not open, so the game is never unpaused underneath
        // the menu.
        if(levelState.gamePaused && !levelState.showMenuPause)
        {
            levelState.gamePaused = false;
            Destroy(gameObject);
        }
    }
}
