using UnityEngine;
using Xunit;

public class SaveSlotTests
{
    private static GameController NewController()
    {
        GameObject go = new GameObject("GameController");
        go.AddComponent<MetricsXML>();
        return go.AddComponent<GameController>();
    }

    [Fact]
    public void SaveFileWritesASlotThatLoadFileReadsBack()
    {
        string folder = TestEngine.Fresh();
        GameController first = NewController();
        first.LoadFile("1");
        first.lvlsUnlocked = 3;
        first.candiesLvl1 = 2;
        first.candiesLvl2 = 3;
        first.looterUpgrades = 2;
        first.SaveFile();

        Host.Reset();
        Application.persistentDataPath = folder;
        GameController second = NewController();
        second.LoadFile("1");

        Assert.Equal(3, second.lvlsUnlocked);
        Assert.Equal(5, second.candies);
        Assert.Equal(3, second.candiesLvl2);
        Assert.Equal(2, second.looterUpgrades);
    }
}
