/*
 * Fills a save-slot panel. If slot numberData exists, it loads that slot into GameController and
 * shows its candies and unlocked levels; otherwise it shows the "Vacío" label. The slot label
 * doubles as state: Update shows the delete button only while the label is not "Vacío". DeleteFile
 * removes the file and resets the texts, so the button hides on the next frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowDataStart : MonoBehaviour
{
    //Text
    public Text numberSaveTxt;
    public Text candiesTxt;
    public Text lvlsUnlockedTxt;
    //Data information
    public string numberData;
    //Delete
    public GameObject delete;

    private void Start()
    {
        if (GameController.gameController.ExistFile(numberData))
        {
            numberSaveTxt.text = "Jugador " + numberData;
            // The candies and level values read next come from GameController after this load.
            GameController.gameController.LoadFile(numberData);
            candiesTxt.text = "Caramelos " + GameController.gameController.candies.ToString();
            lvlsUnlockedTxt.text = "Lvl " + GameController.gameController.lvlsUnlocked.ToString();
        }
        else
        {
            numberSaveTxt.text = "Vacío";
            candiesTxt.text = string.Empty;
            lvlsUnlockedTxt.text = string.Empty;
        }


    }

    private void Update()
    {
        // Comparing the label text keeps the button in step with DeleteFile without a separate
        // flag.
        if (numberSaveTxt.text == "Vacío")
        {
            if (delete.activeInHierarchy)
            {
                delete.SetActive(false);
            }
        }
        else
        {
            if (!delete.activeInHierarchy)
            {
                delete.SetActive(true);
            }
        }
    }

    public void DeleteFile()
    {
        GameController.gameController.DeleteFile(numberData);
        numberSaveTxt.text = "Vacío";
        candiesTxt.text = string.Empty;
        lvlsUnlockedTxt.text = string.Empty;
    }
}
