/*
 * Drives a goblin that walks the path ahead of a wife object. When he dies or reaches a gate or
 * barricade, he hands his path progress to her and removes himself. Start takes the second child
 * as the wife, links her back to him and detaches her so she can move on her own. She then follows
 * him until SetFuryState switches her to her own state machine.
 */
using UnityEngine;

public class CheaterHousband : Goblin
{

    public GameObject wife;

    private void Start()
    {
        // The wife is the second child, whether or not the field was set.
        if (transform.childCount > 1)
        {
            //Busca el gameObject de la mujer y configura su objeto marido
            wife = this.transform.GetChild(1).gameObject;
            wife.GetComponent<CheaterWife>().setHousband(this.gameObject);
            wife.GetComponent<CheaterWife>().transform.parent = null;
        }




    }
    private new void Update()
    {
        if (levelState != null && !levelState.gamePaused)
        {
            if (prevVelocity == 0)
            {
                // Speed is the base plus the debuff and buff terms, so 30 + (-10) + 0 gives 20; it
                // is recomputed only while prevVelocity is 0.
                velocityNow = velocity + debuffVelocity + buffVelocity;
            }
            if (GetComponent<Animator>() != null && !GetComponent<Animator>().enabled)
            {
                GetComponent<Animator>().enabled = true;
            }
            FindNearPoint();
            // Only the idle, walking and dying states are acted on here, so the husband moves
            // along the waypoints but does not attack.
            if (GetcurrentState() == iddleState)
            {
                SetMovePointState();

            }
            else if (GetcurrentState() == movePointState)// Caminar
            {
                MovementTarget(wayPoints);
            }
            else if (GetcurrentState() == dieState)
            {
                if (wayPointIndex <= pathObject.transform.childCount - 1)
                {
                    SetFuryWife();
                }
                else
                {
                    SetFuryWife();
                    Destroy(this.gameObject);
                }

            }
        }
        else
        {
            if (GetComponent<Animator>() != null && GetComponent<Animator>().enabled)
            {
                GetComponent<Animator>().enabled = false;
            }
        }
    }

    /// <summary>
    /// Setea a la mujer en un estado para que deje de seguir al esposo y vaya en busqueda de un enemigo
    /// </summary>
    private void SetFuryWife()
    {
        // The wife receives his path object, next point, waypoint set and index, so she carries on
        // from where he stopped rather than from the start of the path.
        GameObject auxPathObject = this.gameObject.GetComponent<Goblin>().pathObject;
        Transform auxNextPoint = this.gameObject.GetComponent<CheaterHousband>().nextPoint;
        Transform auxWayPoints = this.gameObject.GetComponent<CheaterHousband>().wayPoints;
        int auxWayPointsIndex = this.gameObject.GetComponent<CheaterHousband>().wayPointIndex;
        Transform auxNearEnemy = this.gameObject.GetComponent<CheaterHousband>().nearEnemy;

        wife.GetComponent<CheaterWife>().SetFuryState(auxPathObject, auxNextPoint, auxWayPoints, auxWayPointsIndex, auxNearEnemy);

        Destroy(this.gameObject);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if ((collision.name == "StopGoblinMove") && collision is BoxCollider2D)
        {

            // Reaching a gate or barricade ends the husband in the same way as dying.
            if (collision.transform.parent.name == "Gate" || collision.transform.parent.name == "barricade")
            {
                SetFuryWife();
                Destroy(this.gameObject);
            }
        }
    }

}
