/*
 * Holds its parent Enemy still for timeRooted seconds while a UI Image shows the time left, then
 * restores the enemy's speed and removes itself.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Perform funcionality of enemy that explode planting a goblin below
/// </summary>
public class RootPlant : MonoBehaviour
{
    public float timeRooted;
    private Enemy enemyComponent;
    public float timeToSpawn;

    private void Start()
    {
        // The starting value is kept as the full duration for the fill.
        timeToSpawn = timeRooted;
        enemyComponent = GetComponentInParent<Enemy>();
    }
    private void Update()
    {
        if (enemyComponent == null)
        {
            // Searched again every frame until an Enemy is found above this object.
            enemyComponent = GetComponentInParent<Enemy>();
        }
        else
        {
            if (timeRooted > 0)
            {
                enemyComponent.velocity = 0;
                timeRooted -= Time.deltaTime;
                // The fill is the fraction of time left, so 1.5 of 3 seconds gives 0.5.
                GetComponent<Image>().fillAmount = Mapeo(timeRooted, 0, timeToSpawn, 0, 1);
            }
            else
            {
                enemyComponent.velocity = enemyComponent.initVelocity;
                transform.SetParent(null);
                Destroy(this.gameObject);
            }
        }
    }
    public void SetTimeRooted(float aTimeRooted)
    {
        timeRooted = aTimeRooted;
    }

    private float Mapeo(float value, float inMin, float inMax, float outMin, float outMax)
    {
        return (((value - inMin) * (outMax - outMin)) / (inMax - inMin) + outMin);
    }
}
