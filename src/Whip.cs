/*
 * A short-lived trigger that lives timeToDestroy seconds, 0.2 by default, then destroys itself.
 * Any collider tagged Player with a Goblin component that enters it gets SetRoyalWhip, with values
 * chosen by the royalWhipUpgrades count in GameController.
 */
using UnityEngine;


public class Whip : MonoBehaviour
{
    private GameController gameController;

    public float timeToDestroy = 0.2f;

    // Start is called before the first frame update
    void Start()
    {
        gameController = GameObject.Find("GameController").GetComponent<GameController>();
    }

    // Update is called once per frame
    void Update()
    {

        if(timeToDestroy> 0)
        {
            timeToDestroy -= Time.deltaTime;
        } else
        {
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {            
            if (collision.GetComponent<Goblin>())
            {
                // Arguments per upgrade level: 1 gives (3, half velocity, 5), 2 gives (3, full
                // velocity, 5), 3 gives (3, 1.5 times velocity, 10) and 4 gives (5, 1.5 times
                // velocity, 10). Any other level, including 0, gives (3, half velocity, 0).
                if (gameController.royalWhipUpgrades == 1)
                {
                    collision.GetComponent<Goblin>().SetRoyalWhip(3, collision.GetComponent<Goblin>().velocity* 0.5f, 5);
                } else if(gameController.royalWhipUpgrades == 2)
                {
                    collision.GetComponent<Goblin>().SetRoyalWhip(3, collision.GetComponent<Goblin>().velocity * 1f, 5);
                }
                else if (gameController.royalWhipUpgrades == 3)
                {
                    collision.GetComponent<Goblin>().SetRoyalWhip(3, collision.GetComponent<Goblin>().velocity * 1.5f, 10);
                } else if (gameController.royalWhipUpgrades == 4)
                {
                    collision.GetComponent<Goblin>().SetRoyalWhip(5, collision.GetComponent<Goblin>().velocity * 1.5f, 10);
                }
                else
                {
                    collision.GetComponent<Goblin>().SetRoyalWhip(3, collision.GetComponent<Goblin>().velocity * 0.5f, 0);
                }
            }
        }
    }
}
