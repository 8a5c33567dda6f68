/*
 * Drives a UI marker for the level's beer amount. It slides the object vertically between local y
 * -550 and -457 in proportion to beer over the maximum read from LevelState. It hides its Image
 * when beer is zero or below, and stops its Animator at or under a percentage threshold. Each
 * unpaused frame it compares beer with the value seen last frame, and on an increase it spawns a
 * popup under the canvas that shows the gain.
 */
using UnityEngine;
using UnityEngine.UI;

public class BeerController : MonoBehaviour {

    public GameObject beerAdware;
    private LevelState levelState;
    public float porcentStopAnim;
    private Animator anim;
    private Image image;
    public GameObject canvas;
    public GameObject pointToSpawnBeerAdware;
    private float beforeBeer;

    private void Awake()
    {
        // Placed in Awake so the marker already sits at the right height before the first Update
        // runs.
        transform.localPosition = new Vector3(transform.localPosition.x, Mapeo(GameObject.Find("LevelState").GetComponent<LevelState>().beer, 0, GameObject.Find("LevelState").GetComponent<LevelState>().GetMaxBeer(), -550, -457), transform.localPosition.z);
    }

    private void Start () {
        image = GetComponent<Image>();
        anim = GetComponent<Animator>();
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
        beforeBeer = levelState.beer;
    }
	
	private void Update () {

        if (levelState != null && !levelState.gamePaused)
        {
            // A gain spawns a popup showing the difference, e.g. beforeBeer 10 and beer 15 gives
            // "+5". A drop spawns nothing but still updates the stored value below.
            if(beforeBeer< levelState.beer)
            {
                GameObject  text = Instantiate(beerAdware, new Vector2(pointToSpawnBeerAdware.transform.position.x, pointToSpawnBeerAdware.transform.position.y), Quaternion.identity);
                text.GetComponent<TextBeerAdware>().SetText("+"+(levelState.beer - beforeBeer).ToString());
                text.GetComponentInChildren<Text>().text = "+" + (levelState.beer - beforeBeer).ToString();
                text.transform.SetParent(canvas.transform);
                text.gameObject.transform.localScale = new Vector3(1, 1, 1);
            }
            beforeBeer = levelState.beer;
            transform.localPosition = new Vector3(transform.localPosition.x, Mapeo(levelState.beer, 0, levelState.GetMaxBeer(), -550, -457), transform.localPosition.z);


            if (levelState.beer <= 0)
            {
                if(image.enabled)
                 image.enabled = false;

            }
            else
            {
                if (!image.enabled)
                    image.enabled = true;
            }
            // The beer percentage is compared with porcentStopAnim, e.g. beer 20 of max 80 is 25,
            // so a threshold of 30 disables the Animator.
            if ((levelState.beer * 100) / levelState.GetMaxBeer() <= porcentStopAnim)
            {
                if (anim.enabled)
                    anim.enabled = false;
            }
            else 
            {
                if (!anim.enabled)
                    anim.enabled = true;
            }

        }

     
    }
    /// <summary>
    /// Linear remap from [inMin, inMax] to [outMin, outMax], e.g. beer 50 of max 100 gives
    /// 50*93/100 - 550 = -503.5.
    /// </summary>
    private float Mapeo(float value, float inMin, float inMax, float outMin, float outMax)
    {
        return (((value - inMin) * (outMax - outMin)) / (inMax - inMin)) + outMin;
    }
}
