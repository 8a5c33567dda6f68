/*
 * Runs the upgrades screen. Start unlocks upgrade buttons according to how many levels the save
 * has unlocked. Each Select method records an upgrade name, loads its texts through UpgradesXML
 * and highlights its button background, and Upgrade1–4 buy the next tier of that upgrade by
 * incrementing a counter on GameController. Update redraws available and total candies and lights
 * one candy sprite per tier owned. Leaving through SelectLevel saves the file first.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradesController : MonoBehaviour
{
    public FadeScene fadeScene;
    public Text availableCandiesText;
    public Text totalCandiesText;
    public Text nameText;
    /// <summary>
    /// upgradesButtons and lockedUpgrades are parallel: index n is a button and its lock cover,
    /// swapped in Start.
    /// </summary>
    public GameObject[] upgradesButtons;
    /// <summary>
    /// Indexed like the Select methods, from 0 for Looter to 11 for Catapult; after any selection
    /// exactly one entry is on.
    /// </summary>
    public GameObject[] backGroundsButtons;
    /// <summary>
    /// One sprite per tier; EnableCandiesSprites shows the first n.
    /// </summary>
    public GameObject[] candiesUpgrades;
    public GameObject[] lockedUpgrades;
    /// <summary>
    /// Four entries in each array, filled from UpgradesXML by SetTexts.
    /// </summary>
    public Text[] descriptionTexts;
    public Text[] effectTexts;
    /// <summary>
    /// Chooses which counter Upgrade1–4 and the candy sprites use. It is null until a Select method
    /// runs; then no candy shows, and Upgrade1 passes its checks but AddUpgradeTo changes nothing.
    /// </summary>
    string upgradeSelected;
    UpgradesXML upgradesXML;

    void Awake()
    {
        // Looked up in Awake so it is ready before any button handler calls into it.
        upgradesXML = GameObject.Find("UpgradesXML").GetComponent<UpgradesXML>();
    }

    void Start()
    {
        // Clears every highlight so no upgrade appears selected on entry.
        OffBackGroundsSprites();
        //Level 2
        if (GameController.gameController.lvlsUnlocked > 1)
        {
            upgradesButtons[0].SetActive(true);
            lockedUpgrades[0].SetActive(false);
            upgradesButtons[1].SetActive(true);
            lockedUpgrades[1].SetActive(false);
        }
        //Level 3
        if (GameController.gameController.lvlsUnlocked > 2)
        {
            upgradesButtons[2].SetActive(true);
            lockedUpgrades[2].SetActive(false);
        }
        //Level 5
        if (GameController.gameController.lvlsUnlocked > 4)
        {
            upgradesButtons[3].SetActive(true);
            lockedUpgrades[3].SetActive(false);
            upgradesButtons[4].SetActive(true);
            lockedUpgrades[4].SetActive(false);
        }
        //Level 6
        if (GameController.gameController.lvlsUnlocked > 5)
        {
            upgradesButtons[5].SetActive(true);
            lockedUpgrades[5].SetActive(false);
            upgradesButtons[6].SetActive(true);
            lockedUpgrades[6].SetActive(false);
        }
        //Level 7
        if (GameController.gameController.lvlsUnlocked > 6)
        {
            upgradesButtons[7].SetActive(true);
            lockedUpgrades[7].SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Redrawn every frame so purchases and resets show at once.
        availableCandiesText.text = "Disponibles: " + GameController.gameController.AvailableCandies().ToString();
        totalCandiesText.text = "Total: " + GameController.gameController.TotalCandies().ToString();
        // Lights one candy per tier the selected upgrade owns.
        EnableCandiesSprites(CantUpgradeCandies(upgradeSelected));
    }

    public void SelectLevel(string aLevel)
    {
        // Progress is saved before the scene fade starts.
        GameController.gameController.SaveFile();
        fadeScene.FadeTo(aLevel);
    }

    public void ResetUpgrades()
    {
        // Update shows the new candy counts on the next frame.
        GameController.gameController.ResetUpgrades();
    }

    /// <summary>
    /// Each Select method repeats these steps with its own name and index: record the name, start
    /// event n on UpgradesXML, highlight background n, then fill the texts for n. The name must
    /// match a case in CantUpgradeCandies and AddUpgradeTo to have a counter.
    /// </summary>
    public void SelectLooter()
    {
        upgradeSelected = "Looter";
        upgradesXML.StartEvent(0);
        // If this background is already lit, it is left alone; otherwise all are cleared and only
        // this one is turned on.
        if (!backGroundsButtons[0].activeInHierarchy)
        {
            OffBackGroundsSprites();
            backGroundsButtons[0].SetActive(true);
        }
        SetTexts(0);
    }

    public void SelectShielder()
    {
        upgradeSelected = "Shielder";
        upgradesXML.StartEvent(1);
        if (!backGroundsButtons[1].activeInHierarchy)
        {
            OffBackGroundsSprites();
            backGroundsButtons[1].SetActive(true);
        }
        SetTexts(1);
    }

    public void SelectVulture()
    {
        upgradeSelected = "Vulture";
        upgradesXML.StartEvent(2);
        if (!backGroundsButtons[2].activeInHierarchy)
        {
            OffBackGroundsSprites();
            backGroundsButtons[2].SetActive(true);
        }
        SetTexts(2);
    }

    public void SelectHarasser()
    {
        upgradeSelected = "Harasser";
        upgradesXML.StartEvent(3);
        if (!backGroundsButtons[3].activeInHierarchy)
        {
            OffBackGroundsSprites();
            backGroundsButtons[3].SetActive(true);
        }
        SetTexts(3);
    }

    public void SelectRider()
    {
        upgradeSelected = "Rider";
        upgradesXML.StartEvent(4);
        if (!backGroundsButtons[4].activeInHierarchy)
        {
            OffBackGroundsSprites();
            backGroundsButtons[4].SetActive(true);
        }
        SetTexts(4);
    }

    public void SelectCooper()
    {
        upgradeSelected = "Cooper";
        upgradesXML.StartEvent(5);
        if (!backGroundsButtons[5].activeInHierarchy)
        {
            OffBackGroundsSprites();
            backGroundsButtons[5].SetActive(true);
        }
        SetTexts(5);
    }

    public void SelectWatchtower()
    {
        upgradeSelected = "Watchtower";
        upgradesXML.StartEvent(6);
        if (!backGroundsButtons[6].activeInHierarchy)
        {
            OffBackGroundsSprites();
            backGroundsButtons[6].SetActive(true);
        }
        SetTexts(6);
    }

    public void SelectChaman()
    {
        upgradeSelected = "Chaman";
        upgradesXML.StartEvent(7);
        if (!backGroundsButtons[7].activeInHierarchy)
        {
            OffBackGroundsSprites();
            backGroundsButtons[7].SetActive(true);
        }
        SetTexts(7);
    }

    public void SelectAncestralTree()
    {
        upgradeSelected = "AncestralTree";
        upgradesXML.StartEvent(8);
        if (!backGroundsButtons[8].activeInHierarchy)
        {
            OffBackGroundsSprites();
            backGroundsButtons[8].SetActive(true);
        }
        SetTexts(8);
    }

    public void SelectUnknown()
    {
        // "Unknown" has no case in CantUpgradeCandies or AddUpgradeTo, so it always reads 0 tiers
        // and Upgrade1 changes nothing for it.
        upgradeSelected = "Unknown";
        upgradesXML.StartEvent(9);
        if (!backGroundsButtons[9].activeInHierarchy)
        {
            OffBackGroundsSprites();
            backGroundsButtons[9].SetActive(true);
        }
        SetTexts(9);
    }

    public void SelectRoyalWhip()
    {
        upgradeSelected = "RoyalWhip";
        upgradesXML.StartEvent(10);
        if (!backGroundsButtons[10].activeInHierarchy)
        {
            OffBackGroundsSprites();
            backGroundsButtons[10].SetActive(true);
        }
        SetTexts(10);
    }

    public void SelectCatapult()
    {
        upgradeSelected = "Catapult";
        upgradesXML.StartEvent(11);
        if (!backGroundsButtons[11].activeInHierarchy)
        {
            OffBackGroundsSprites();
            backGroundsButtons[11].SetActive(true);
        }
        SetTexts(11);
    }

    /// <summary>
    /// Tier n costs n candies and needs exactly n-1 tiers already owned. Upgrade1 needs 0 owned and
    /// at least 1 available; with 1 owned and 2 available, only Upgrade2 succeeds. This method
    /// changes only the counter and writes no candy value itself.
    /// </summary>
    public void Upgrade1()
    {
        if (upgradeSelected != string.Empty && CantUpgradeCandies(upgradeSelected) == 0 && GameController.gameController.AvailableCandies() - 1 >= 0)
        {
            AddUpgradeTo(upgradeSelected);
        }
    }

    /// <summary>
    /// Second tier: needs one owned and at least two candies available.
    /// </summary>
    public void Upgrade2()
    {
        if (upgradeSelected != string.Empty && CantUpgradeCandies(upgradeSelected) == 1 && GameController.gameController.AvailableCandies() - 2 >= 0)
        {
            AddUpgradeTo(upgradeSelected);
        }
    }

    /// <summary>
    /// Third tier: needs two owned and at least three available.
    /// </summary>
    public void Upgrade3()
    {
        if (upgradeSelected != string.Empty && CantUpgradeCandies(upgradeSelected) == 2 && GameController.gameController.AvailableCandies() - 3 >= 0)
        {
            AddUpgradeTo(upgradeSelected);
        }
    }

    /// <summary>
    /// Fourth tier: needs three owned and at least four available, so through these methods a
    /// counter tops out at 4.
    /// </summary>
    public void Upgrade4()
    {
        if (upgradeSelected != string.Empty && CantUpgradeCandies(upgradeSelected) == 3 && GameController.gameController.AvailableCandies() - 4 >= 0)
        {
            AddUpgradeTo(upgradeSelected);
        }
    }

    /// <summary>
    /// Shows candiesUpgrades[0] to [aCant-1] and hides the rest up to index 3, so 2 shows sprites 0
    /// and 1 and hides 2 and 3. The hide loop assumes four sprites, and only sprites whose state
    /// differs are changed.
    /// </summary>
    public void EnableCandiesSprites(int aCant)
    {
        for (int i = 0; i < aCant; i++)
        {
            if (!candiesUpgrades[i].activeInHierarchy)
            {
                candiesUpgrades[i].SetActive(true);
            }
        }
        for (int i = aCant; i < 4; i++)
        {
            if (candiesUpgrades[i].activeInHierarchy)
            {
                candiesUpgrades[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Only the name lookup takes aIndex; the four descriptions and effects are fetched by tier
    /// slot 0–3 alone. Each Select method calls StartEvent with the same index just before this.
    /// </summary>
    void SetTexts(int aIndex)
    {
        nameText.text = upgradesXML.getNameText(aIndex);
        descriptionTexts[0].text = upgradesXML.getDescriptionText(0);
        descriptionTexts[1].text = upgradesXML.getDescriptionText(1);
        descriptionTexts[2].text = upgradesXML.getDescriptionText(2);
        descriptionTexts[3].text = upgradesXML.getDescriptionText(3);
        effectTexts[0].text = upgradesXML.getEffectText(0);
        effectTexts[1].text = upgradesXML.getEffectText(1);
        effectTexts[2].text = upgradesXML.getEffectText(2);
        effectTexts[3].text = upgradesXML.getEffectText(3);
    }

    public void OffBackGroundsSprites()
    {
        // Turns off every background that is on; the Select methods then turn one back on.
        for (int i = 0; i < backGroundsButtons.Length; i++)
        {
            if (backGroundsButtons[i].activeInHierarchy)
            {
                backGroundsButtons[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Returns the number of tiers bought for a name by reading the matching GameController
    /// counter; unmatched names, null or empty give 0.
    /// </summary>
    public int CantUpgradeCandies(string aUpgrade)
    {
        if (aUpgrade == "Looter")
        {
            return GameController.gameController.looterUpgrades;
        }

        if (aUpgrade == "Shielder")
        {
            return GameController.gameController.shielderUpgrades;
        }

        if (aUpgrade == "Vulture")
        {
            return GameController.gameController.vultureUpgrades;
        }

        if (aUpgrade == "Harasser")
        {
            return GameController.gameController.harasserUpgrades;
        }

        if (aUpgrade == "Watchtower")
        {
            return GameController.gameController.watchtowerUpgrades;
        }

        if (aUpgrade == "Chaman")
        {
            return GameController.gameController.chamanUpgrades;
        }

        if (aUpgrade == "RoyalWhip")
        {
            return GameController.gameController.royalWhipUpgrades;
        }

        if (aUpgrade == "Catapult")
        {
            return GameController.gameController.catapultUpgrades;
        }

        if (aUpgrade == "Rider")
        {
            return GameController.gameController.riderUpgrades;
        }
        if (aUpgrade == "Cooper")
        {
            return GameController.gameController.cooperUpgrades;
        }
        if (aUpgrade == "AncestralTree")
        {
            return GameController.gameController.ancestralTreeUpgrades;
        }

        return 0;
    }

    /// <summary>
    /// Only Looter, Shielder, Vulture, Harasser, Rider, Cooper, Watchtower, Chaman, AncestralTree,
    /// RoyalWhip and Catapult are incremented; other names change nothing.
    /// </summary>
    public void AddUpgradeTo(string aUpgrade)
    {
        // Adds one tier with no upper limit here; only the Upgrade1–4 checks stop a counter at 4.
        if (aUpgrade == "Looter")
        {
            GameController.gameController.looterUpgrades += 1;
        }

        else if (aUpgrade == "Shielder")
        {
            GameController.gameController.shielderUpgrades += 1;
        }
        else if (aUpgrade == "Vulture")
        {
            GameController.gameController.vultureUpgrades += 1;
        }

        else if (aUpgrade == "Harasser")
        {
            GameController.gameController.harasserUpgrades += 1;
        }

        else if (aUpgrade == "Rider")
        {
            GameController.gameController.riderUpgrades += 1;
        }

        else if (aUpgrade == "Cooper")
        {
            GameController.gameController.cooperUpgrades += 1;
        }

        else if (aUpgrade == "Watchtower")
        {
            GameController.gameController.watchtowerUpgrades += 1;
        }

        else if (aUpgrade == "Chaman")
        {
            GameController.gameController.chamanUpgrades += 1;
        }

        else if (aUpgrade == "AncestralTree")
        {
            GameController.gameController.ancestralTreeUpgrades += 1;
        }

        else if (aUpgrade == "RoyalWhip")
        {
            GameController.gameController.royalWhipUpgrades += 1;
        }


        else if (aUpgrade == "Catapult")
        {
            GameController.gameController.catapultUpgrades += 1;
        }

    }
}
