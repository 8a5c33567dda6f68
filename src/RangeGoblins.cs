using UnityEngine;

public class RangeGoblins : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Only the "StopGoblinMove" child of an object tagged "Enemy" counts. Its parent is added
        // to the parent goblin's EnemyManager nearEnemies list each time it enters.
        if (collision.transform.parent != null && collision.transform.parent.tag == "Enemy")
        {
            if (collision.name == "StopGoblinMove")
            {
                GetComponentInParent<EnemyManager>().nearEnemies.Add(collision.transform.parent.gameObject);
            }
        } 
    }
}
