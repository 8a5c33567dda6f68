using UnityEngine;

/// <summary>
/// Area that raises a Player goblin's damage by 10 while it stays inside the trigger.
/// </summary>
public class Grumnik : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter2D(Collider2D collision) {

        if(collision.tag == "Player") {
            collision.GetComponent<Goblin>().AddDamageBuff(10);

        }
        

    }
    /// <summary>
    /// Must undo exactly what enter added, or the bonus builds up across visits.
    /// </summary>
    private void OnTriggerExit2D(Collider2D collision) {

        if(collision.tag == "Player") {
            collision.GetComponent<Goblin>().AddDebuffDamage(10);

        }

    }    
    

}
