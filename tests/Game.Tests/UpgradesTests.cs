/*
 * Drives the campaign upgrades panel through its scenes and checks what it shows and saves.
 * OpenUpgrades writes a candy count and an unlocked-level count into the shared GameController,
 * saves it and moves from the main menu to the campaign scene, returning the panel. Shown runs a
 * frame and reads the active tier candies with the available-candies text. The tests cover tier
 * order and costs, resets, saving on level choice, texts from Upgrades.xml and button locks.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class UpgradesTests
{
    /// <summary>
    /// The campaign map with its upgrades panel, reached from the main menu with the slot's
    /// candies won on the first levels (at most three each) and aUnlocked levels open.
    /// </summary>
    private static UpgradesController OpenUpgrades(int aCandies, int aUnlocked)
    {
        TestEngine.Scene("MainMenu");
        GameController game = GameController.gameController;
        game.lvlsUnlocked = aUnlocked;
        // Levels 1 to 3 take up to three candies each and level 4 takes the rest, so 11 gives 3,
        // 3, 3, 2 and 6 gives 3, 3, 0, 0.
        game.candiesLvl1 = Math.Min(aCandies, 3);
        game.candiesLvl2 = Math.Min(aCandies - game.candiesLvl1, 3);
        game.candiesLvl3 = Math.Min(aCandies - game.candiesLvl1 - game.candiesLvl2, 3);
        game.candiesLvl4 = aCandies - game.candiesLvl1 - game.candiesLvl2 - game.candiesLvl3;
        game.SaveFile();
        GameObject.Find("MainMenu").GetComponent<MainMenu>().ChangeSceneTo("Campaign");
        TestEngine.UntilScene("Campaign");
        return GameObject.Find("UpgradesPanel").GetComponent<UpgradesController>();
    }

    /// <summary>
    /// The filled tier candies the panel shows after a frame, and its available candies text.
    /// </summary>
    private static string Shown(UpgradesController aUpgrades)
    {
        // The frame runs before anything is read, so the result covers the clicks made just before
        // the call.
        Host.Frame(TestEngine.frameTime);
        return aUpgrades.candiesUpgrades.Count(c => c.activeInHierarchy) + " | " + aUpgrades.availableCandiesText.text;
    }

    [Fact]
    public void LooterTiersAreBoughtInOrderResetAndSaved()
    {
        UpgradesController upgrades = OpenUpgrades(6, 4);
        upgrades.SelectLooter();
        upgrades.Upgrade1();
        // Tier 3 is refused while tier 2 is missing, so only tier 1 is bought, leaving five of six
        // candies.
        upgrades.Upgrade3();
        Assert.Equal("1 | Disponibles: 5", Shown(upgrades));
        upgrades.Upgrade2();
        // With tier 2 bought, tier 3 goes through, and the costs 1 + 2 + 3 use all six candies.
        upgrades.Upgrade3();
        Assert.Equal("3 | Disponibles: 0", Shown(upgrades));
        Assert.Equal("Total: 6", upgrades.totalCandiesText.text);

        // The reset clears every looter tier and gives back all six candies.
        upgrades.ResetUpgrades();
        Assert.Equal("0 | Disponibles: 6", Shown(upgrades));
        upgrades.Upgrade1();
        upgrades.SelectLevel("Level02");
        // Picking a level stores the one bought tier under looterUpgrades before the level scene
        // is reached.
        Assert.Equal(1, TestEngine.Saved("looterUpgrades"));
        TestEngine.UntilScene("Level02");
        Assert.Equal("Level02", SceneManager.GetActiveScene().name);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void RiderCooperAndAncestralTreeTiersAreBought()
    {
        UpgradesController upgrades = OpenUpgrades(6, 5);
        upgrades.SelectRider();
        upgrades.Upgrade1();
        // Rider tiers 1 and 2 cost 1 + 2, leaving three of six, and the count reaches
        // GameController.
        upgrades.Upgrade2();
        Assert.Equal("2 | Disponibles: 3", Shown(upgrades));
        Assert.Equal(2, GameController.gameController.riderUpgrades);
        upgrades.SelectCooper();
        upgrades.Upgrade1();
        upgrades.SelectAncestralTree();
        // Cooper and ancestral tree tier 1 take one candy each, leaving one, and the shown count
        // is the tree's, the unit selected last.
        upgrades.Upgrade1();
        Assert.Equal("1 | Disponibles: 1", Shown(upgrades));
        Assert.Equal(1, GameController.gameController.cooperUpgrades);
    }

    [Fact]
    public void TheScreenShowsTheSelectedUnitsTextsFromTheDataFile()
    {
        UpgradesController upgrades = OpenUpgrades(0, 7);
        // Index 0 and index 11 point to the looter and catapult both among the Who groups and
        // among the backgrounds.
        XElement[] groups = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Data", "Upgrades.xml")).Root.Elements("Who").ToArray();
        upgrades.SelectLooter();
        AssertTexts(upgrades, groups[0], "Looter");
        Assert.True(upgrades.backGroundsButtons[0].activeInHierarchy);
        upgrades.SelectCatapult();
        AssertTexts(upgrades, groups[11], "Catapulta");
        Assert.True(upgrades.backGroundsButtons[11].activeInHierarchy);
        // Selecting another unit turns off the previous unit's background.
        Assert.False(upgrades.backGroundsButtons[0].activeInHierarchy);
    }

    private static void AssertTexts(UpgradesController aUpgrades, XElement aGroup, string aName)
    {
        // Tiers are a Who element's grandchildren, matched in order to the panel's four
        // description and effect texts.
        XElement[] tiers = aGroup.Elements().Elements().ToArray();
        Assert.Equal(4, tiers.Length);
        Assert.Equal(aName, aUpgrades.nameText.text);
        for (int i = 0; i < 4; i++)
        {
            Assert.Equal(aName, (string)tiers[i].Element("Name"));
            Assert.Equal((string)tiers[i].Element("Description"), aUpgrades.descriptionTexts[i].text);
            Assert.Equal((string)tiers[i].Element("Effect"), aUpgrades.effectTexts[i].text);
        }
    }

    [Fact]
    public void APurchaseNeedsAUnitAndTheCandiesLeftAfterEveryLine()
    {
        UpgradesController upgrades = OpenUpgrades(11, 7);
        // With no unit selected, an upgrade click does nothing.
        upgrades.Upgrade1();
        Assert.Equal("0 | Disponibles: 11", Shown(upgrades));

        upgrades.SelectShielder();
        upgrades.Upgrade1();
        upgrades.SelectLooter();
        // Shielder tier 1 leaves ten candies, and looter tiers 1 to 4 cost 1 + 2 + 3 + 4, exactly
        // those ten.
        upgrades.Upgrade1();
        upgrades.Upgrade2();
        upgrades.Upgrade3();
        upgrades.Upgrade4();
        Assert.Equal("4 | Disponibles: 0", Shown(upgrades));
        upgrades.SelectShielder();
        // With no candies left, shielder tier 2 is not bought and the shielder stays at one tier.
        upgrades.Upgrade2();
        Assert.Equal("1 | Disponibles: 0", Shown(upgrades));
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void TheUpgradeButtonsOpenWithTheLevelsWon()
    {
        UpgradesController upgrades = OpenUpgrades(0, 5);
        // With lvlsUnlocked at 5, the first five of eight upgrade buttons are active and the last
        // three show their locked overlays.
        Assert.Equal(new bool[] { true, true, true, true, true, false, false, false }, upgrades.upgradesButtons.Select(b => b.activeInHierarchy).ToArray());
        Assert.Equal(new bool[] { false, false, false, false, false, true, true, true }, upgrades.lockedUpgrades.Select(b => b.activeInHierarchy).ToArray());
    }
}
