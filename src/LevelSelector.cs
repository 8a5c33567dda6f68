/*
 * Enables one level button per unlocked level, at most six, and marks each with that level's candy
 * count, using level numbers from 1. The upgrades entry is shown only when more than three levels
 * are unlocked.
 */
using UnityEngine;

public class LevelSelector : MonoBehaviour
{
    public FadeScene fadeScene;
    public GameObject[] levels;
    public GameObject Upgrades;

    private void Start()
    {
        //Levels
        for (int i = 0; i < GameController.gameController.lvlsUnlocked; i++)
        {
            // Indices from 6 up are skipped, so no more than six entries of levels are ever
            // touched.
            if (i < 6)
            {
                levels[i].SetActive(true);
                levels[i].GetComponent<ShowCandiesLvl>().EnableSpriteCandies(GameController.gameController.GetCandiesLvl(i + 1));
            }
        }
        //Upgrades
        if (GameController.gameController.lvlsUnlocked > 3)
        {
            Upgrades.SetActive(true);
        }
        else
        {
            Upgrades.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SelectLevel(string aLevel)
    {
        fadeScene.FadeTo(aLevel);
    }
}
