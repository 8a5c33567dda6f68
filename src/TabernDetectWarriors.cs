using UnityEngine;

public class TabernDetectWarriors : MonoBehaviour
{
    HumanWarrior humanWarrior;
    // Start is called before the first frame update
    void Start()
    {
        humanWarrior = GetComponentInParent<HumanWarrior>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Records the tavern the parent warrior is in. Leaving any tavern clears it.
    /// </summary>
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Tabern")
        {
            humanWarrior.tabern = collision.gameObject;
        }


    }
    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == "Tabern")
        {
            humanWarrior.tabern = null;
        }
    }

}
