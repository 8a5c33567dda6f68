using System.IO;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The slot screen: each slot shows its player, candies and levels or stands empty; starting one
/// creates and saves it, deleting one empties it.
/// </summary>
public class SaveSlotTests
{
    private static ShowDataStart Slot(int aNumber)
    {
        return GameObject.Find("Slot" + aNumber).GetComponent<ShowDataStart>();
    }

    private static string SlotFile(int aNumber)
    {
        return Path.Combine(Application.persistentDataPath, "playerData" + aNumber + ".dat");
    }

    /// <summary>
    /// The slot screen loaded again, as when the game starts anew; its first frames.
    /// </summary>
    private static void ShowSlots()
    {
        SceneManager.LoadScene(Scenes.First);
        Host.Frames(2, TestEngine.frameTime);
    }

    [Fact]
    public void AnEmptySlotIsStartedShownAndDeleted()
    {
        TestEngine.Scene(Scenes.First);
        ShowDataStart slot = Slot(2);
        Assert.Equal("Vacío", slot.numberSaveTxt.text);
        Assert.False(slot.delete.activeInHierarchy);

        GameObject.Find("MainMenu").GetComponent<MainMenu>().StartMainMenu("2");
        Assert.True(File.Exists(SlotFile(2)));
        // A slot's creation is no finished level: Metrics.xml keeps only its header row.
        Assert.Single(XDocument.Load(Path.Combine(Application.persistentDataPath, "Metrics.xml")).Root.Elements("Row"));
        Host.Frames(22, TestEngine.frameTime);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);

        ShowSlots();
        slot = Slot(2);
        Assert.Equal("Jugador 2", slot.numberSaveTxt.text);
        Assert.Equal("Caramelos 0", slot.candiesTxt.text);
        Assert.Equal("Lvl 1", slot.lvlsUnlockedTxt.text);
        Assert.True(slot.delete.activeInHierarchy);

        slot.DeleteFile();
        Host.Frame(TestEngine.frameTime);
        Assert.Equal("Vacío", slot.numberSaveTxt.text);
        Assert.Equal("", slot.candiesTxt.text);
        Assert.False(slot.delete.activeInHierarchy);
        Assert.False(File.Exists(SlotFile(2)));
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void StartingASlotAfterTheScreenShowedAnotherPlaysAndSavesTheChosenOne()
    {
        TestEngine.Scene(Scenes.First);
        GameController game = GameController.gameController;
        game.LoadFile("2");
        game.candiesLvl1 = 3;
        game.lvlsUnlocked = 2;
        game.SaveFile();

        // The screen reads slot 1 and then slot 2, which stays loaded.
        ShowSlots();
        Assert.Equal("Caramelos 0", Slot(1).candiesTxt.text);
        Assert.Equal("Caramelos 3", Slot(2).candiesTxt.text);

        GameObject.Find("MainMenu").GetComponent<MainMenu>().StartMainMenu("1");
        Assert.Equal(0, game.candies);
        game.candiesLvl1 = 1;
        game.SaveFile();

        ShowSlots();
        Assert.Equal("Caramelos 1", Slot(1).candiesTxt.text);
        Assert.Equal("Caramelos 3", Slot(2).candiesTxt.text);
    }
}
