using System;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each tutorial level played from its start: the events of its dialogue file start in order, the
/// boxes type their lines and move on when clicked, and the new-unit panels show and close.
/// </summary>
public class TutorialTests
{
    private LevelState level;
    private DialogueManager dialogues;
    private EventManager events;

    private void Open(string aLevel)
    {
        level = TestEngine.Level(aLevel);
        dialogues = GameObject.Find("DialogueManager").GetComponent<DialogueManager>();
        events = TestEngine.Events();
    }

    /// <summary>
    /// The side ("1" left, "2" right) and text of a dialogue of the level's file.
    /// </summary>
    private string[] Line(int aEvent, int aDialogue)
    {
        XElement dialogue = XDocument.Parse(dialogues.xmlRawFile.text).Root.Elements("Event").ElementAt(aEvent).Elements().ElementAt(aDialogue);
        return new string[] { dialogue.Elements().ElementAt(1).Value, dialogue.Elements().ElementAt(3).Value };
    }

    private GameObject Box(string aSide)
    {
        return aSide == "1" ? dialogues.dBoxLeft : dialogues.dBoxRight;
    }

    /// <summary>
    /// Waits until the box of the line's side has typed it whole, the other box hidden; the box.
    /// </summary>
    private GameObject Typed(int aEvent, int aDialogue)
    {
        string[] line = Line(aEvent, aDialogue);
        GameObject box = Box(line[0]);
        TypeWriterEffect writer = box.GetComponent<DialogueBox>().textDialogue;
        Assert.True(TestEngine.Until(() => box.activeInHierarchy && writer.IsWaitForClick(), 10f));
        Assert.Equal(line[1], writer.GetComponent<Text>().text);
        Assert.False(Box(line[0] == "1" ? "2" : "1").activeInHierarchy);
        Assert.Equal(aDialogue, dialogues.GetCurrentDialogue());
        return box;
    }

    private static void Click(GameObject aBox)
    {
        aBox.GetComponent<DialogueBox>().OnPointerDown(new PointerEventData(EventSystem.current));
        Host.Frame(TestEngine.frameTime);
    }

    /// <summary>
    /// Reads every line of the event, clicking each box: the event ends, lifting its pause, and
    /// EventManager counts one more event.
    /// </summary>
    private void ReadEvent(int aEvent, int aCount)
    {
        int before = events.GetCurrentEvent();
        for (int i = 0; i < aCount - 1; i++)
        {
            Click(Typed(aEvent, i));
        }
        Typed(aEvent, aCount - 1).GetComponent<DialogueBox>().OnPointerDown(new PointerEventData(EventSystem.current));
        Assert.False(level.gamePaused);
        Assert.Equal(before + 1, events.GetCurrentEvent());
        Assert.False(dialogues.EventAbailable());
        Assert.False(dialogues.dBoxLeft.activeInHierarchy || dialogues.dBoxRight.activeInHierarchy);
        Host.Frame(TestEngine.frameTime);
    }

    /// <summary>
    /// The new-unit panel shows unit aUnit and holds the game paused until it is clicked.
    /// </summary>
    private void NewUnitPanel(int aUnit)
    {
        Assert.True(TestEngine.Until(() => GameObject.Find("ShowNewUnity(Clone)") != null, 5f));
        GameObject panel = GameObject.Find("ShowNewUnity(Clone)");
        Assert.Equal(panel.GetComponent<ShowNewUnity>().spritesUnitys[aUnit - 1], panel.GetComponent<SpriteRenderer>().sprite);
        Host.Frame(TestEngine.frameTime);
        Assert.True(level.gamePaused);
        Host.Click(panel.transform.position, TestEngine.frameTime);
        Assert.Null(GameObject.Find("ShowNewUnity(Clone)"));
        Assert.False(level.gamePaused);
    }

    /// <summary>
    /// Summons goblin aButton whenever the spawn point is ready and the beer pays, until aCondition.
    /// </summary>
    private bool SummonUntil(int aButton, Func<bool> aCondition, float aSeconds)
    {
        SpawnObjects spawn = GameObject.Find("SpawnCenter").GetComponent<SpawnObjects>();
        return TestEngine.Until(() =>
        {
            if (!aCondition() && !level.gamePaused && spawn.GetTimer() == 0f && LevelState.levelBeer >= Scenes.goblinCosts[aButton])
            {
                TestEngine.Summon(aButton);
            }
            return aCondition();
        }, aSeconds);
    }

    [Fact]
    public void Level01TeachesTheLooterThenTheShielder()
    {
        Open("Level01");
        Assert.True(level.gamePaused);
        Text typing = dialogues.dBoxLeft.GetComponent<DialogueBox>().textDialogue.GetComponent<Text>();
        Assert.True(typing.text.Length > 0 && typing.text.Length < Line(0, 0)[1].Length);
        Assert.StartsWith(typing.text, Line(0, 0)[1]);
        Click(Typed(0, 0));
        Click(Typed(0, 1));
        // The last line asks for a looter: the game goes on and the arrow points at the spawn point.
        Typed(0, 2);
        Assert.False(level.gamePaused);
        GameObject arrow = GameObject.Find("FirstArrow");
        Assert.NotNull(arrow);

        TestEngine.Summon(0);
        Assert.Equal(1, events.LootersInvocados);
        Assert.False(arrow.activeInHierarchy);
        // Event 1 is not paused: unclicked, its first line moves on after its delay.
        Assert.Equal(1, events.GetCurrentEvent());
        Typed(1, 0);
        Assert.True(TestEngine.Until(() => dialogues.GetCurrentDialogue() == 1, 3f * Line(1, 0)[1].Length + 1f));
        Click(Typed(1, 1));
        Assert.Equal(2, events.GetCurrentEvent());
        NewUnitPanel(1);

        // Five looters in the tavern start event 2.
        Assert.True(SummonUntil(0, dialogues.EventAbailable, 120f));
        Assert.True(GameObject.Find("Tabern").GetComponent<TabernControll>().lootersList.Count >= 5);
        GameObject left = Typed(2, 0);
        // A click on the hidden right box while the left one speaks changes nothing.
        Click(dialogues.dBoxRight);
        Assert.Equal(0, dialogues.GetCurrentDialogue());
        Assert.True(left.activeInHierarchy);
        Click(left);
        Click(Typed(2, 1));
        Assert.Equal(3, events.GetCurrentEvent());
        NewUnitPanel(2);
        Assert.Equal(2, LevelState.cantButtonsSquareHUD);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void Level02TeachesThatTowersAimAtShielders()
    {
        Open("Level02");
        Assert.True(level.gamePaused);
        ReadEvent(0, 2);
        // The first tower aims at the first shielder: event 1.
        TestEngine.Summon(1);
        Assert.True(TestEngine.Until(dialogues.EventAbailable, 60f));
        ReadEvent(1, 1);
        // Once two shielders have fallen, event 3 unlocks the vulture's button and its panel.
        TestEngine.Summon(1);
        Assert.True(TestEngine.Until(dialogues.EventAbailable, 90f));
        Assert.Equal(2, events.ShieldersDie);
        Assert.Equal(0, events.LootersDie);
        Assert.Equal(3, LevelState.cantButtonsSquareHUD);
        ReadEvent(3, 2);
        NewUnitPanel(3);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void Level03FollowsTheWarriorsTheTavernAndTheShip()
    {
        Open("Level03");
        Assert.True(level.gamePaused);
        ReadEvent(0, 2);
        // The first wave of warriors: event 1.
        Assert.True(TestEngine.Until(dialogues.EventAbailable, 30f));
        Assert.True(level.enemies.Count > 1);
        ReadEvent(1, 2);
        // A warrior goes into the first tavern to drink: event 2.
        TabernControll tabern = GameObject.Find("Tabern").GetComponent<TabernControll>();
        Assert.True(TestEngine.Until(dialogues.EventAbailable, 90f));
        Assert.True(tabern.GetCantDrunkWarriorsToSpawn() > 0);
        ReadEvent(2, 2);
        // A ship brings more warriors: event 3 opens the taverns to shielders and points at one.
        Assert.NotNull(GameObject.Find("HumanShip(Clone)"));
        Assert.True(dialogues.EventAbailable());
        GameObject arrow = GameObject.Find("ArrowShielderTabern");
        Assert.NotNull(arrow);
        Assert.False(tabern.GetComponentInChildren<StopShielders>().withoutShielders);
        ReadEvent(3, 2);
        Assert.False(arrow.activeInHierarchy);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void Level04WaitsForAFallenTower()
    {
        Open("Level04");
        GameObject arrow = GameObject.Find("ArrowRoyalWhip");
        ReadEvent(0, 2);
        Assert.False(arrow.activeInHierarchy);
        // Vultures take the tower down; its fall (the clip's events) leaves a build spot.
        FirstEnemy tower = GameObject.Find("Tower").GetComponent<FirstEnemy>();
        Assert.True(SummonUntil(2, () => tower.hp <= 0f, 60f));
        Assert.False(dialogues.EventAbailable());
        Host.Send(tower.gameObject, "StartFallParticle");
        Host.Send(tower.gameObject, "DestroyTower");
        Host.Frame(TestEngine.frameTime);
        Assert.NotNull(GameObject.Find("BuildEstructure(Clone)"));
        Assert.True(dialogues.EventAbailable());
        Assert.True(level.gamePaused);
        ReadEvent(1, 2);
        Assert.Empty(Host.errors);
    }

    [Theory]
    [InlineData("Level05", 4)]
    [InlineData("Level06", 5)]
    public void Level05And06ShowTheirNewUnit(string aLevel, int aUnit)
    {
        Open(aLevel);
        Assert.True(level.gamePaused);
        ReadEvent(0, 2);
        NewUnitPanel(aUnit);
        Assert.Empty(Host.errors);
    }
}
