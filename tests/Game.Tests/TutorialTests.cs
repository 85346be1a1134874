/*
 * Loads the Lore managers, then a tutorial level holding a party setter, a popup stop, a sign, a
 * hint and a caged Elf, and walks the party through it. It checks that health is kept whole before
 * the stop and at least half after it. The stop must pause time and input until Submit, and the
 * Elf must unlock with a banner.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TitleScene;

public class TutorialTests : StandIn
{
    /// <summary>
    /// Set by Tutorial and read by the test, since its return value gives only the
    /// ProgressionTutorial.
    /// </summary>
    static TutorialLevelPanels sign;
    static GameObject hint;

    /// <summary>Tutorial: party setter, flat ground, first stop past x 600, sign at x 800, hint, caged Elf placed at x 1000 (and
    /// an unlocker for the Dwarf); the unlock banner prefab GameStatsManager shows.</summary>
    static ProgressionTutorial Tutorial()
    {
        Make<TutorialPartySetter>("PartySetter");
        Level.Parts level = Level.Build();
        UnlockPanel banner = GameStatsManager.current.unlockCharacterPanel = Host.Prefab("Unlocked").AddComponent<UnlockPanel>();
        banner.holder = banner.gameObject.AddComponent<Canvas>();
        banner.gameObject.AddComponent<GraphicRaycaster>().gameObject.AddComponent<CanvasScaler>();
        banner.panel = Make<Image>("Panel", banner.transform).gameObject;
        banner.messageBox = Make<Text>("Message", banner.panel.transform);
        banner.panel.SetActive(false);
        ProgressionTutorial tutorial = Make<ProgressionTutorial>("Tutorial");
        tutorial.HUD = new[] { level.Hud.gameObject };
        tutorial.distanceAway = 600;
        tutorial.Firstpopup = Make<Canvas>("Popup").gameObject;
        sign = Make<TutorialLevelPanels>("Sign");
        sign.thisPanel = sign.gameObject;
        sign.transform.position = new Vector3(800, 300, 0);
        sign.distanceAway = 200;
        hint = Make<TutorialFade>("Hint").gameObject;
        UnlockUIScript cage = Host.Prefab("Caged Elf").AddComponent<Image>().gameObject.AddComponent<UnlockUIScript>();
        cage.thisCharacter = cage.gameObject;
        cage.thisImage = cage.GetComponent<Image>();
        cage.distanceAway = 100;
        cage.unlockIndex = 1;
        // There is one unlocker each for heroes 0 and 1 at x 1000, yet only one cage is expected
        // to exist.
        foreach (int hero in new[] { 0, 1 })
        {
            CharacterUnlocker place = Make<CharacterUnlocker>("Unlocker");
            place.transform.position = new Vector3(1000, 160, 0);
            place.unlocker = cage.gameObject;
            place.charInt = hero;
        }
        return tutorial;
    }

    [Fact]
    public void TheTutorialKeepsThePartyWholeStopsOnceWithTheHudAndUnlocksTheElfOnTheWay()
    {
        // The managers come from a Lore load first so that they carry into the Tutorial.
        Load("Lore", Level.Managers);
        ProgressionTutorial tutorial = Load("Tutorial", Tutorial);
        CharacterClass[] party = PartyManager.GetParty();
        Assert.Equal(GameStatsManager.GetHP(), party.Select(h => h.health));
        Assert.Equal(new[] { 120, 80, 100 }, GameStatsManager.GetHP());
        Assert.False(tutorial.Firstpopup.activeSelf || tutorial.HUD[0].activeSelf);
        // The sign was placed at y 300 and sits at 800 until the hero comes near.
        Assert.Equal(800, sign.transform.position.y);
        Assert.Single(Object.FindObjectsOfType<UnlockUIScript>()); // the Dwarf needs none
        party[0].SetHealth(10);
        Host.Run(1.5f);
        // Health 10 is back to 120 within 1.5 s while no stop has been reached.
        Assert.Equal(120, party[0].health);

        DeathTests.Walk(1, 2);
        Assert.False(hint.activeSelf);
        Assert.True(party[0].transform.position.x > 600 && tutorial.Firstpopup.activeSelf && tutorial.HUD[0].activeSelf && InputManager.blocked && Time.timeScale == 0);
        party[0].SetHealth(10);
        // 60 is half of hero 0's 120.
        Host.Step();
        Assert.Equal(60, party[0].health); // never below half now
        Tap("Submit");
        Assert.False(tutorial.Firstpopup.activeSelf || InputManager.blocked || Time.timeScale == 0);

        DeathTests.Walk(1, 1);
        // Near the sign it drops below 350, and the caged Elf is unlocked and its cage removed.
        Assert.True(sign.transform.position.y < 350);
        Assert.Equal(new[] { true, true, false }, GameStatsManager.GetCharactersUnlocked().Take(3));
        Assert.Empty(Object.FindObjectsOfType<UnlockUIScript>());
        UnlockPanel banner = Object.FindObjectOfType<UnlockPanel>();
        Assert.Equal(("Character Unlocked", true), (banner.messageBox.text, banner.panel.activeSelf));
        Tap("NextChar");
        Host.Run(0.3f);
        // NextChar switches to the second hero within 0.3 s.
        Assert.Same(party[1], PartyManager.GetCurrentChar());

        DeathTests.Walk(1, 1);
        // Further on, the sign rises above 700 again, and the banner is gone 4 s later.
        Assert.True(sign.transform.position.y > 700);
        Host.Run(4);
        Assert.Null(Object.FindObjectOfType<UnlockPanel>());
    }
}
