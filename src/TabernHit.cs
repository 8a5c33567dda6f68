/*
 * Tavern stock of beer that regenerates over time and goes to the player when goblins steal it.
 * RegenerateBeer adds regBeerCant every regBeerTime seconds while stock is below maxBeerAdware.
 * DropBeer moves stolen beer into LevelState and spawns a floating "+n" text. BarrelControl shows
 * one barrel sprite per unit of beer.
 */
using UnityEngine;

public class TabernHit : GoblinStructure
{
    public int beerAdware;
    float timer;
    public int regBeerTime;
    public int regBeerCant;
    public int maxBeerAdware;
    public int destroyBeerAdware;
    public GameObject objectToSpawn;
    public GameObject cantBeerText;
    public Transform positionLoopTextSpawn;
    public GameObject[] listBarrels;
    public int barrelsEnables;
    public int barrelsDisables;

    LevelState levelState;

    // Start is called before the first frame update
    void Start()
    {
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
    }

    // Update is called once per frame
    void Update()
    {

        if (levelState != null && !levelState.gamePaused)
        {
            RegenerateBeer();
        }
    }

    public void BarrelControl()
    {
        for (int i = 0; i < listBarrels.Length; i++)
        {
            listBarrels[i].GetComponent<SpriteRenderer>().enabled = false;
        }

        // listBarrels must hold at least beerAdware entries; with 4 beer, the first four barrels
        // are shown.
        for (int i = 0; i < beerAdware; i++)
        {
            listBarrels[i].GetComponent<SpriteRenderer>().enabled = true;
        }
    }

    public void RegenerateBeer()
    {

        if (beerAdware < maxBeerAdware)
        {
            timer += Time.deltaTime;
            if (timer >= regBeerTime)
            {
                // Regeneration is capped: beer 8 with max 10 and regBeerCant 3 gives 10, not 11.
                if (beerAdware + regBeerCant <= maxBeerAdware)
                {
                    beerAdware += regBeerCant;
                }
                else
                {
                    beerAdware = maxBeerAdware;
                }
                timer = 0;
                BarrelControl();
            }
        }
    }

    internal void DropBeer(int stealToBeer)
    {
        // Asking for more than is left pays out only the remaining stock: stealing 5 from 3 gives
        // 3 and leaves 0.
        if (stealToBeer <= beerAdware)
        {
            
            beerAdware -= stealToBeer;
            LevelState.AddBeer(stealToBeer);
            GameObject instance = Instantiate(objectToSpawn, positionLoopTextSpawn.position, Quaternion.identity);
            instance.GetComponent<TextBeerAdware>().SetText(" + " + stealToBeer.ToString());
        }
        else
        {
            GameObject instance = Instantiate(objectToSpawn, positionLoopTextSpawn.position, Quaternion.identity);
            instance.GetComponent<TextBeerAdware>().SetText(" + " + beerAdware.ToString());
            LevelState.AddBeer(beerAdware);
            beerAdware = 0;
        }
        BarrelControl();
    }
}
