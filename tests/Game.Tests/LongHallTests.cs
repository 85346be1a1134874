/*
 * Sets up the managers as the Title scene leaves them, builds the hero selection hall in code, and
 * plays a full pick. Boot.Managers runs before Load, so the hall reads characters, portraits and
 * unlock states from GameStatsManager. The test unlocks heroes 3 and 4, then checks which hero
 * buttons show, the stat texts derived from upgrades, and the tutorial that keeps the door
 * disabled until dismissed. It then makes a short party with a duplicate pick and sees the
 * warning, refills to three and continues. Finally it repeats the last party with Start, or leaves
 * for town with Cancel.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static TitleScene;

/// <summary>Managers as the Title scene leaves them after its first frame, with portraits; an event system; a button with an image.</summary>
public static class Boot
{
    public static void Managers()
    {
        // The managers are built inside a Title scene that is ended and then stepped one frame
        // before the analytics flag is set.
        Host.BeginScene("Title");
        BuildManagers();
        Object.FindObjectOfType<GameStatsManager>().Portraits = HeroTypes.Select(t => new Sprite { name = t.Name }).ToArray();
        Host.EndScene();
        Host.Step();
        MyAnalytics.StaticSetAnalytics(true);
    }

    public static EventSystem Events() { EventSystem e = Make<EventSystem>("EventSystem"); e.gameObject.AddComponent<MouselessInput>(); return e; }

    public static Button ImageButton(string label, Transform parent, System.Action onClick)
    {
        // selectedPortraits reads each slot button's image, so these buttons get an Image
        // component.
        Button b = MakeButton(label, parent, onClick);
        b.gameObject.AddComponent<Image>();
        return b;
    }
}

public class LongHallTests : StandIn
{
    static Text Stat(GameObject panel) { return Make<Text>("Stat", panel.transform); }

    /// <summary>
    /// Wires every hero button to addCharacter with its index, every slot to Remove with its slot,
    /// and the door to ContinueOverworld. Each info panel gets seven Stat texts in PanelText order.
    /// QuickStart holds three Member images for the last party's portraits.
    /// </summary>
    static LongHall BuildHall()
    {
        Boot.Events();
        LongHall hall = Make<LongHall>("Hall");
        Transform objects = Make<Image>("Objects", hall.transform).transform;
        hall.longhallObjects = objects.gameObject;
        hall.prefabs = GameStatsManager.current.characters;
        hall.Bios = HeroTypes.Select(t => "Tale of the " + t.Name).ToArray();
        hall.characters = HeroTypes.Select((t, i) => Boot.ImageButton(t.Name, objects, () => hall.addCharacter(i)).gameObject).ToArray();
        hall.infoPanels = HeroTypes.Select(t => Make<Image>("Info", hall.transform).gameObject).ToArray();
        hall.specImage = hall.infoPanels.Select(p => Make<Image>("Special", p.transform)).ToArray();
        hall.CharacterStats = hall.infoPanels.Select(p => new LongHall.PanelText { attackBase = Stat(p), attackBonus = Stat(p),
            healthBase = Stat(p), healthBonus = Stat(p), defenseBase = Stat(p), defenseBonus = Stat(p), Bio = Stat(p) }).ToArray();
        hall.selectedPortraits = Enumerable.Range(0, 3).Select(i => Boot.ImageButton("Slot", objects, () => hall.Remove(i)).image).ToArray();
        hall.outworldDoor = Boot.ImageButton("Door", objects, hall.ContinueOverworld).gameObject;
        hall.TutorialMessage = MakeButton("Tutorial", objects, hall.CloseTutorial);
        hall.WarningPanel = Make<Image>("Warning", hall.transform).gameObject;
        hall.QuickStart = new GameObject("QuickStart");
        for (int i = 0; i < 3; i++) Make<Image>("Member", hall.QuickStart.transform);
        return hall;
    }

    [Fact]
    public void PickThreeUnlockedHeroesWarnedWhenShortThenContinueOrRepeatTheLastParty()
    {
        Boot.Managers();
        // With tutorialLonghall true the tutorial shows and the door stays disabled until Submit
        // closes it.
        GameStatsManager.current.tutorialLonghall = true;
        GameStatsManager.SetCharacterState(3, true);
        GameStatsManager.SetCharacterState(4, true);
        GameStatsManager.getCharacter(3).flatDamageType = GameStatsManager.flatDamageBonuses.crush;
        GameStatsManager.getCharacter(3).percentDamageType = GameStatsManager.percentBonuses.wood;
        GameStatsManager.getCharacter(0).percentDamageType = GameStatsManager.percentBonuses.metal;
        GameStatsManager.upgradeLoad(new float[] { 2, 0, 1, 0, 20, 0, 0, 0, 0, 10, 5, 2 });
        LongHall hall = Load("LongHall", BuildHall);
        // Only heroes 0, 3 and 4 are unlocked, so only their buttons are active.
        Assert.Equal(new[] { true, false, false, true, true, false }, hall.characters.Select(c => c.activeSelf));
        Assert.Equal(new[] { "Dwarf", "Elf", "Warrior" }, hall.QuickStart.GetComponentsInChildren<Image>().Select(i => i.sprite.name));
        LongHall.PanelText witch = hall.CharacterStats[3];
        Assert.Equal(("+3+12%", "HP: 120"), (witch.attackBonus.text, witch.healthBase.text));
        Assert.Equal("+4+15%", hall.CharacterStats[0].attackBonus.text);
        Button door = hall.outworldDoor.GetComponent<Button>();
        Assert.False(door.enabled);
        Tap("Submit");
        Assert.False(GameStatsManager.current.tutorialLonghall);
        Assert.True(door.enabled);

        // Holding NextChar while hovering the Witch swaps her stat texts for the bio, and
        // releasing swaps them back.
        hall.CharacterHover(3);
        Host.Press("NextChar");
        Host.Run(2 / 60f);
        Assert.Equal(("Tale of the Witch", ""), (witch.Bio.text, witch.attackBase.text));
        Host.Release("NextChar");
        Host.Run(2 / 60f);
        Assert.Equal(("", "ATTK: 0"), (witch.Bio.text, witch.attackBase.text));

        hall.addCharacter(3);
        hall.addCharacter(0);
        // The second pick of hero 0 adds nothing and leaves two members. The door therefore raises
        // the warning instead of loading.
        hall.addCharacter(0);
        door.Select();
        Tap("Submit");
        Assert.Equal((true, false), (hall.WarningPanel.activeSelf, door.enabled));
        Tap("Cancel");
        Assert.Equal((false, "LongHall"), (hall.WarningPanel.activeSelf, Application.loadedLevelName));

        // Slots [3, 0, empty] lose slot 0, which frees the Witch's button again. The next adds
        // fill the gap first, so 4 then 3 give [4, 0, 3].
        hall.Remove(0);
        Assert.True(hall.characters[3].GetComponent<Button>().interactable);
        hall.addCharacter(4);
        hall.addCharacter(3);
        Assert.Equal("Witch", hall.selectedPortraits[2].sprite.name);
        // The door is still the selected object, so Submit continues to the Overworld.
        Tap("Submit");
        Assert.Equal("Overworld", Application.loadedLevelName);
        Assert.Equal(new[] { 4, 0, 3 }, GameStatsManager.getPartyIndex());

        Load("LongHall", BuildHall);
        // On a fresh hall Start repeats the last party (4, 0, 3) and goes straight to the
        // Overworld.
        Tap("Start");
        Assert.Equal(("Overworld", 4), (Application.loadedLevelName, GameStatsManager.getPartyIndex()[0]));
        Load("LongHall", BuildHall);
        Tap("Cancel");
        Assert.Equal("town", Application.loadedLevelName);
    }
}
