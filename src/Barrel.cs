/*
 * A destructible barrel enemy. While it has a target, it keeps redirecting that target's Goblin
 * toward itself every frame. When it is hit with zero defence, it pays out beer and disappears.
 */
using UnityEngine;

public class Barrel : Enemy
{
    public int beerAdware;
    public GameObject objectToSpawn;
    public Transform positionSpawn;

    // Start is called before the first frame update
    void Start()
    {
        hpMax = hp;
    }

    // Update is called once per frame
    void Update()
    {
        // Goblins whose current state is 3 are left alone. Any other state is overwritten every
        // frame, so the goblin keeps re-targeting this barrel.
        if (target != null && target.GetComponent<Goblin>().GetcurrentState() != 3)
        {
            target.GetComponent<Goblin>().nearEnemy = this.gameObject.transform;
            target.GetComponent<Goblin>().SetMoveTargetState();
        }
    }
    public override void Hit(float aDamage)
    {
        // The damage amount is not used. With defence 0, any hit spawns the reward text, adds
        // beerAdware to the level's beer and destroys the barrel. With nonzero defence, a hit has
        // no effect.
        if (defence == 0)
        {
            GameObject spawnObject = Instantiate(objectToSpawn, positionSpawn.position, Quaternion.identity);
            spawnObject.GetComponent<TextBeerAdware>().SetText(" + " + beerAdware.ToString());
            LevelState.AddBeer(beerAdware);
            Destroy(this.gameObject);
        }
    }
}
