/*
 * Turns a clickable object into a build button that charges beer from LevelState and spawns a
 * structure prefab, either at once or after a countdown. Start settles the cost. Update keeps the
 * enabled or disabled look in step with the beer available, runs the countdown and its progress
 * bar, and handles clicks by raycasting at the mouse. When the countdown ends, InstanceObject
 * spawns the prefab and removes the build site or the structure being replaced.
 */
using UnityEngine;
using UnityEngine.UI;

public class InstanseEstructure : MonoBehaviour
{
    private float timer;
    public float timeToSpawn;
    public GameObject objectsToSpawn;
    public Transform positionSpawn;
    private BuildEstructure buildEstructure;
    public Image progressBar;
    public int estructureCost;
    private LevelState levelState;
    public Text costButtonText;
    public SpriteRenderer towerEnable;
    public SpriteRenderer chamanEnable;
    public SpriteRenderer towerDisable;
    private bool instanting;
    private GameObject textAlert;
    private GameObject textAlertShadow;

    private void Start()
    {
        textAlert = GameObject.Find("Alert");
        textAlertShadow = GameObject.Find("AlertShadow");
        buildEstructure = GetComponentInParent<BuildEstructure>();
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
        if (gameObject.name == "GoblinTowerButton" && GameController.gameController.watchtowerUpgrades == 4)
        {
            estructureCost = 7;
        }
        if (gameObject.name == "GoblinChamanButton" && GameController.gameController.chamanUpgrades == 4)
        {
            estructureCost = 7;
        }
        if (GetComponentInParent<ChangeStructure>())
        {
            // Under a ChangeStructure the cost drops by 70 percent, rounded: 10 becomes 10 - 7 =
            // 3, and 7 becomes 7 - 5 = 2.
            estructureCost -= Mathf.RoundToInt(estructureCost * 0.7f);
        }
        costButtonText.text = estructureCost.ToString();
    }
    private void Update()
    {

        // The countdown and the button look are updated only when towerEnable is assigned.
        if (towerEnable != null)
        {
            if (timer > 0)
            {
                instanting = true;
                if (progressBar != null)
                {
                    // The bar fills as the time runs out; with timeToSpawn 4 and 1 second left,
                    // the fill is 0.75.
                    progressBar.fillAmount = Mapeo(timer, 0, timeToSpawn, 1, 0);
                }
                timer -= Time.deltaTime;
                if (timer <= 0)
                {
                    InstanceObject();
                }
            }
            // While a build is pending, the button shows as unaffordable.
            if (LevelState.levelBeer >= estructureCost && !instanting)
            {
                if (!towerEnable.enabled)
                {
                    costButtonText.color = Color.black;
                    towerEnable.enabled = true;
                    if (chamanEnable != null)
                    {
                        chamanEnable.enabled = true;
                    }
                }
            }
            else
            {
                if (towerEnable.enabled)
                {
                    towerEnable.enabled = false;
                    if (chamanEnable != null)
                    {
                        chamanEnable.enabled = false;
                    }
                    costButtonText.color = Color.red;
                }
            }
        }


        if (Input.GetMouseButtonDown(0) && !levelState.gamePaused && !levelState.GetWinConditionState() && !levelState.GetLooseConditionState())
        {
            Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            // A zero-length cast returns every collider under the mouse point, so an overlapping
            // collider does not hide this button.
            RaycastHit2D[] hit = Physics2D.RaycastAll(mousePos, Vector2.zero);

            // A click while the build counts down is ignored, so it is paid once.
            if (IsObjectHit(hit, gameObject) && !instanting)
            {
                if (LevelState.levelBeer >= estructureCost)
                {
                    if (towerEnable != null)
                    {
                        towerEnable.enabled = false;
                    }
                    if (towerDisable != null)
                    {
                        towerDisable.enabled = false;
                    }
                    if (buildEstructure != null)
                    {
                        buildEstructure.Instansing(this.gameObject.name);
                    }
                    // A spawn time of zero builds at once; timer then stays 0, so the countdown
                    // branch does not start a second build.
                    if (timeToSpawn == 0)
                    {
                        InstanceObject();
                    }
                    timer = timeToSpawn;
                    // Beer is taken at the click, before any countdown ends.
                    LevelState.levelBeer -= estructureCost;
                }
                else
                {
                    // Not having enough beer makes both alert texts flash.
                    textAlert.GetComponent<Text>().GetComponent<AlertText>().StartParpadeo();
                    textAlertShadow.GetComponent<Text>().GetComponent<AlertText>().StartParpadeo();
                }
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
    /// <summary>
    /// Spawns the prefab at positionSpawn with no rotation.
    /// </summary>
    public void InstanceObject()
    {
        GameObject clone = Instantiate(objectsToSpawn, positionSpawn.position, Quaternion.identity);
        if (buildEstructure != null)
        {
            buildEstructure.DestroyBuildEstructure();
        }
        if (GetComponentInParent<ChangeStructure>())
        {
            GetComponentInParent<ChangeStructure>().DestroyStructure();
        }
    }
    private float Mapeo(float value, float inMin, float inMax, float outMin, float outMax)
    {
        // Linear remap of value from the in range to the out range; inMin and inMax must differ.
        return (((value - inMin) * (outMax - outMin)) / (inMax - inMin) + outMin);
    }
}
