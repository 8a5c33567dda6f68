/*
 * Fires rocks from firePoint toward a stored destination. SetDestiny stores the target. Shoot
 * spawns a rock rotated toward it, hands it the start, end, arc height and speed, and plays one of
 * two sounds at random. The catapult's own sprite is hidden on Awake.
 */
using UnityEngine;

public class Catapult : MonoBehaviour
{
    public Vector3 destiny;
    public GameObject rockPrefab;
    public Transform firePoint;
    public float heightParabola;
    public float velocityArrow;

    void Awake()
    {
        GetComponent<SpriteRenderer>().enabled = false;

    }
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void Shoot()
    {
        Vector3 difference = destiny - transform.position;
        // Atan2 gives the facing angle about the Z axis in degrees. For example, a target straight
        // above gives difference (0,1), which yields 90.
        float rotZ = Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg;
        GameObject ourRock = Instantiate(rockPrefab, firePoint.position, Quaternion.AngleAxis(rotZ, Vector3.forward));
        CatapultRock rockScript = ourRock.GetComponent<CatapultRock>();
        if (rockScript != null)
        {
            rockScript.setObjetives(firePoint.transform.position, destiny, heightParabola, velocityArrow);
            // Integer Random.Range excludes its upper bound, so each sound has an even chance. If
            // the prefab lacks CatapultRock, the rock still spawns but gets no path and no sound.
            if(Random.Range(0,2) == 1)
            {
                FindObjectOfType<AudioManager>().PlayFx("Arrow_01");
            }
            else
            {
                FindObjectOfType<AudioManager>().PlayFx("Arrow_02");
            }

        }
    }
    public void SetDestiny(Vector3 aDestiny)
    {
        destiny = aDestiny;
    }
}
