/*
 * Fires an assigned catapult once at this object's position, then destroys itself when that
 * catapult is gone or when its countdown runs out.
 */
using UnityEngine;

public class CatapultHabilitie : MonoBehaviour
{
    GameObject catapult;
    bool shoot;
    public float timeToDestroy = 2;//For ghost

    // Update is called once per frame
    void Update()
    {
        // SetCatapult must run before the first Update; otherwise the else branch destroys this
        // object at once. The shoot flag limits firing to a single frame.
        if (catapult != null && !shoot)
        {
            catapult.GetComponent<Catapult>().SetDestiny(transform.position);
            catapult.GetComponent<Catapult>().Shoot();
            shoot = true;
        }
        else if (catapult == null)
        {
            Destroy(gameObject);
        }

        if (timeToDestroy > 0)//Multifunctional timer, timeToDestroy depends on variable
        {
            timeToDestroy -= Time.deltaTime;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void SetCatapult(GameObject aCatapult)
    {
        catapult = aCatapult;
    }
}
