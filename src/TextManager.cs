/*
 * Every unpaused frame, copies the castle gate's hit points and the static LevelState beer and
 * life values into scene texts found by name in Start. Any text or shadow text whose named object
 * is missing is skipped, so a scene can leave out any of them.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextManager : MonoBehaviour
{
    GameObject textHpVillage;
    LevelState levelState;
    CastleGate gate;
    GameObject beerTxt;
    GameObject beerTxtShadow;
    GameObject lifeTxt;
    GameObject lifeTxtShadow;

    private void Start()
    {
        beerTxt = GameObject.Find("BeerText");
        beerTxtShadow = GameObject.Find("BeerTextShadow");
        lifeTxt = GameObject.Find("LifeText");
        lifeTxtShadow = GameObject.Find("LifeTextShadow");
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
        // Requires a LevelState object in the scene whose castleDoor carries a CastleGate.
        gate = levelState.castleDoor.GetComponent<CastleGate>();
        textHpVillage = GameObject.Find("HpVillage");
    }

    private void Update()
    {
        if (levelState != null && !levelState.gamePaused)//Condition to not update all the time
        {
            UpdateBeer();
            UpdateHpVillage();
            UpdateHpPlayer();
        }

    }

    private void UpdateHpVillage()
    {
        if (textHpVillage != null)
        {
            // Negative hit points display as 0, so -15 shows 0; zero and above show as they are.
            if (gate.GetHp() < 0)
            {
                textHpVillage.gameObject.GetComponent<Text>().text = "0";
            }
            else
            {
                textHpVillage.gameObject.GetComponent<Text>().text = gate.GetHp().ToString();
            }

        }
    }

    private void UpdateHpPlayer()
    {
        if (lifeTxt != null)
        {
            // Life and beer are static on LevelState and are read without an instance.
            lifeTxt.gameObject.GetComponent<Text>().text = LevelState.levelLife.ToString();
        }
        if (lifeTxtShadow != null)
        {
            lifeTxtShadow.gameObject.GetComponent<Text>().text = LevelState.levelLife.ToString();
        }
    }

    private void UpdateBeer()
    {
        if (beerTxt != null)
        {
            beerTxt.gameObject.GetComponent<Text>().text = LevelState.levelBeer.ToString();
        }
        if (beerTxtShadow != null)
        {
            beerTxtShadow.gameObject.GetComponent<Text>().text = LevelState.levelBeer.ToString();
        }

    }
}
