using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Placed under an Enemy; halts that enemy's movement when its own target enters this trigger.
/// </summary>
public class StopHumanMove : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    // Stop de enemies that enter in the square
    public void OnTriggerEnter2D(Collider2D collision)
    {
        // Only the current target stops the walk, so other goblins passing through are ignored.
        if ( collision.tag == "Player" && GetComponentInParent<Enemy>().target != null && collision.transform == GetComponentInParent<Enemy>().target)
        {
            if(GetComponentInParent<HumanWarrior>())
                GetComponentInParent<HumanWarrior>().moveToEnemy = false;

            if (GetComponentInParent<HumanArcher>())
                GetComponentInParent<HumanArcher>().moveToEnemy = false;
        }
    }
}
