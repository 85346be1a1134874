/*
 * Covers the end of a run: walking past LevelEnd, the gold transfer, the campfire scene with its
 * banners, food healing and party talk, and leaving by Continue or Return. EndedLevel builds the
 * level and registers the gold pouch resource and the three campfire scene names, all of which
 * build Camp. Camp wires a Campfire and a dialogue onto one canvas and stores them in the static
 * fire and talk fields, which Line and Selected read. Tests drive everything through Tap and Move,
 * then check GameStatsManager for saved values and PartyManager for the current run.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static TitleScene;

public class CampfireTests : StandIn
{
    /// <summary>
    /// Replaced by every Camp call, so both fields always refer to the most recently loaded
    /// campfire.
    /// </summary>
    static Campfire fire;
    static dialogue talk;

    /// <summary>A flat level ending at x 400; the gold pouch that LevelEnd loads spits coins of 1 and 5 that fly 20 right.</summary>
    static Level.Parts EndedLevel()
    {
        Level.Parts level = Level.Build();
        LevelEnd end = Make<LevelEnd>("LevelEnd");
        end.transform.position = new Vector3(400, 160, 0);
        // A box on the LevelEnd object, at x 400, is the area the hero crosses.
        end.endArea = end.gameObject.AddComponent<BoxCollider2D>();
        GoldXfer pouch = Host.Prefab("GoldXFer").AddComponent<GoldXfer>();
        // Half a second passes before the coins start flying.
        pouch.startDelayTime = 0.5f;
        pouch.start = Make<SpriteRenderer>("Pouch", pouch.transform).gameObject;
        pouch.end = Make<SpriteRenderer>("Chest", pouch.transform).gameObject;
        pouch.end.transform.localPosition = new Vector3(20, 0, 0);
        pouch.label_goldCollected = Make<Text>("Run", pouch.transform);
        pouch.label_goldTotal = Make<Text>("Bank", pouch.transform);
        pouch.coin = Host.Prefab("Coin").AddComponent<SpriteRenderer>().gameObject.AddComponent<PhysicsCoin>();
        // Two denominations, 1 and 5, each an 8-square gold Pickup carrying its value.
        pouch.coin.denominations = new[] { 1, 5 }.Select(v => { Pickup p = Level.Box<Pickup>(Host.Prefab("Gold"), 8, 8, true); p.valueGold = v; return p; }).ToArray();
        // The pouch is registered under the name GoldXFer; the spelling must match the name it is
        // loaded by.
        Host.RegisterResource("GoldXFer", pouch.gameObject);
        // All three scene names build the same Camp, so the loaded scene's name alone shows which
        // campfire the level chose.
        foreach (string camp in new[] { "Campfire", "CampfireIce", "CampfireTutorial" }) Host.RegisterScene(camp, () => Camp());
        return level;
    }

    /// <summary>The campfire: a banner per hero (feeds it), Continue, Return, leave prompt, finish panel, talk box.</summary>
    static Campfire Camp()
    {
        // Selected reads EventSystem.current, so events are set up before any button.
        Boot.Events();
        Transform canvas = Make<Canvas>("Canvas").transform;
        fire = canvas.gameObject.AddComponent<Campfire>();
        fire.foodCollected = Make<Text>("Food", canvas);
        fire.boulder = new Sprite { name = "boulder" };
        Transform party = Make<Image>("Party", canvas).transform, menu = Make<Image>("Menu", canvas).transform;
        // Each lambda captures its own index i from Range, so banner 0 heals hero 0, and so on.
        fire.Banners = Enumerable.Range(0, 3).Select(i => Boot.ImageButton("Banner", party, () => fire.addHealth(i)).gameObject).ToArray();
        fire.healthBars = fire.Banners.Select(b => Make<Slider>("Health", b.transform)).ToArray();
        fire.portraits = fire.Banners.Select(b => Make<Image>("Portrait", b.transform)).ToArray();
        // One hero image per banner, placed on the canvas; a dead hero's image shows the boulder
        // sprite.
        fire.Characters = fire.Banners.Select(b => Make<Image>("Hero", canvas)).ToArray();
        // The banners form a column, so a downward Vertical move steps from one banner to the
        // next, as the food test does.
        Column(fire.Banners.Select(b => b.GetComponent<Button>()).ToArray());
        fire.continueButton = Boot.ImageButton("Continue", menu, fire.Continue).gameObject;
        fire.returnButton = Boot.ImageButton("Return", menu, fire.CancelTrip).gameObject;
        // The party and menu panels are the campfire objects; they stay hidden while the talk
        // runs.
        fire.campfireObjects = new[] { party.gameObject, menu.gameObject };
        fire.finishPanel = Make<Image>("Finish", canvas).gameObject;
        fire.confirmLeave = Make<Image>("Leave?", canvas).gameObject;
        talk = Make<dialogue>("Dialogue", canvas);
        // One image serves as both the talk screen and its button.
        talk.dialogueScreen = talk.abutton = Make<Image>("Talk", canvas).gameObject;
        talk.dialogueBoxes = new[] { Make<Text>("Line", talk.dialogueScreen.transform) };
        talk.imageBoxes = new[] { Make<Image>("Speaker", talk.dialogueScreen.transform) };
        // Six blip slots, all null clips.
        talk.dialogueBlips = new AudioClip[6];
        // Links back to the campfire, which the talk hands over to when it ends.
        talk.campfireScene = fire;
        return fire;
    }

    /// <summary>
    /// Joins the line text and the speaker sprite's name, so one assertion checks who says what.
    /// </summary>
    static string Line { get { return talk.dialogueBoxes[0].text + " /" + talk.imageBoxes[0].sprite.name; } }
    static GameObject Selected { get { return EventSystem.current.currentSelectedGameObject; } }

    /// <summary>Walks past the end; Submit skips the gold transfer, the campfire starts.</summary>
    static void PastTheEnd()
    {
        // 1.5 s walking right carries the hero past the end at x 400.
        DeathTests.Walk(1, 1.5f);
        Tap("Submit");
        Host.Step();
    }

    [Fact]
    public void PastTheEndHealthIsStoredGoldFliesHomeSurvivorsTalkFoodHealsAndContinueBanks()
    {
        Load("Midgard2", EndedLevel);
        // Progress 1 and 10 gold are saved before the run ends.
        GameStatsManager.SetLevelProgress(1);
        GameStatsManager.addGold(10);
        CharacterClass[] party = PartyManager.GetParty();
        // The second hero is hurt to 40 and the third is dead, so the bars and talk cover a
        // living, a hurt and a dead hero.
        party[1].SetHealth(40);
        party[2].SetHealth(0);
        // The run carries 7 gold, two food and one tile.
        PartyManager.AddGold(7);
        PartyManager.AddFood();
        PartyManager.AddFood();
        PartyManager.AddTiles();
        DeathTests.Walk(1, 1.5f);
        // Saved on crossing the end: 120 is the first hero's full health.
        Assert.Equal(new[] { 120, 40, 0 }, GameStatsManager.GetHP());
        Assert.True(InputManager.blocked && CameraControl.blocked);
        GoldXfer pouch = Object.FindObjectOfType<GoldXfer>();
        // After 2.5 s all 7 run gold has moved into the bank: 0 left on the run and 10 + 7 = 17
        // banked.
        Host.Run(2.5f);
        Assert.Equal(("0", "17"), (pouch.label_goldCollected.text, pouch.label_goldTotal.text));

        Tap("Submit");
        Host.Step();
        // Reaching the campfire raises progress from 1 to 2.
        Assert.Equal(("Campfire", 2), (Application.loadedLevelName, GameStatsManager.getLevelProgress()));
        Assert.False(InputManager.blocked || CameraControl.blocked || fire.Banners[0].activeInHierarchy);
        // The last analytics hit records the finished level's name.
        EventHitBuilder hit = (EventHitBuilder)Object.FindObjectOfType<GoogleAnalyticsV3>().hits.Last();
        Assert.Equal(("Complete", "Midgard2"), (hit.action, hit.dimensions[1]));
        // Bars show health over maximum: 120/120 = 1, 40/80 = 0.5, 0 for the dead hero.
        Assert.Equal(new[] { 1f, 0.5f, 0f }, fire.healthBars.Select(b => b.value));
        Assert.Equal("boulder", fire.Characters[2].sprite.name);

        Tap("Submit"); // Dwarf (0) and Elf (1) live: their talk 01; Submit completes the line typing, then shows the next
        Assert.Equal("Elf, your arrows flew true today. Almost as true as my hammer. /Sprite0", Line);
        Tap("Submit");
        Tap("Submit");
        Assert.Equal("Almost? Half the wolves fell before they reached your shield. /Sprite1", Line);
        for (int i = 0; i < 3; i++) Tap("Submit");
        Host.Step();
        Assert.False(talk.dialogueScreen.activeSelf || fire.Banners[2].activeSelf || fire.finishPanel.activeSelf);
        Assert.Same(fire.Banners[0], Selected);
        Assert.True(fire.continueButton.activeInHierarchy);

        // The Submit on a full-health banner spends nothing.
        Tap("Submit"); // the Dwarf is whole: no food spent
        Move("Vertical", -1);
        Tap("Submit");
        // One food heals the second hero by 20, from 40 to 60 of 80, so its bar reads 0.75, and
        // the food count drops from 2 to 1.
        Assert.Equal(("1", 60, 0.75f), (fire.foodCollected.text, GameStatsManager.GetHP()[1], fire.healthBars[1].value));

        fire.continueButton.GetComponent<Button>().onClick.Invoke();
        Host.Step();
        // Continue loads the next level and banks the tile, while gold stays at 17 and progress at
        // 2; the run totals are then cleared.
        Assert.Equal(("Midgard3", 2, 17, 1), (Application.loadedLevelName, GameStatsManager.getLevelProgress(), GameStatsManager.getGold(), GameStatsManager.getTiles()));
        Assert.Equal((0, 0, 0), (PartyManager.GetGold(), PartyManager.GetFood(), PartyManager.GetTiles()));
    }

    [Fact]
    public void EachLevelEndsAtItsOwnCampfireAndTheTutorialsGetsTheValkyrieThenReturnsToTown()
    {
        Load("Jotunheim1", EndedLevel);
        GameStatsManager.SetLevelProgress(5);
        PastTheEnd();
        // A level with progress 5 goes to the ice campfire and moves to 6.
        Assert.Equal(("CampfireIce", 6), (Application.loadedLevelName, GameStatsManager.getLevelProgress()));

        Load("Tutorial", EndedLevel);
        GameStatsManager.SetLevelProgress(0);
        PartyManager.AddGold(5);
        PartyManager.AddTiles();
        PastTheEnd();
        // The tutorial keeps progress at 0 and unlocks character 4, the one who speaks next.
        Assert.Equal(("CampfireTutorial", 0), (Application.loadedLevelName, GameStatsManager.getLevelProgress()));
        Assert.True(GameStatsManager.GetCharactersUnlocked()[4]);
        Tap("Submit");
        Assert.Equal("Hey, mind if I join you? I too have answered Odin's call. /Sprite4", Line);
        Tap("Submit");
        Host.Step();
        Assert.False(talk.dialogueScreen.activeSelf || fire.continueButton.activeSelf); // no run to continue from

        fire.returnButton.GetComponent<Button>().onClick.Invoke();
        Host.Run(0.2f);
        // After 0.2 s the leave prompt shows with no button selected.
        Assert.True(fire.confirmLeave.activeSelf && Selected == null);
        Tap("Cancel");
        Assert.False(fire.confirmLeave.activeSelf);
        // Cancel hides the prompt and puts the selection back on Return.
        Assert.Same(fire.returnButton, Selected);
        Tap("Submit");
        Host.Run(0.2f);
        Tap("Submit");
        // Confirming the leave goes to town with the 5 gold and one tile banked, and ends the
        // party.
        Assert.Equal(("town", 0, 5, 1), (Application.loadedLevelName, GameStatsManager.getLevelProgress(), GameStatsManager.getGold(), GameStatsManager.getTiles()));
        Assert.True(PartyManager.current == null);
    }

    [Fact]
    public void AnyPairOrTheTrioOfLivingHeroesMayTalkWhateverThePartyOrder()
    {
        Load("Overworld", Level.Managers);
        // An unusual party order checks that talk files are chosen by hero, not by slot.
        GameStatsManager.setParty(new[] { 2, 0, 1 });
        // A fixed seed makes the 30 picks repeatable.
        Random.InitState(7);
        var heard = Enumerable.Range(0, 30).Select(i => {
            // Health is set before every load so all three heroes are alive each time.
            GameStatsManager.SetHP(new[] { 100, 120, 80 });
            Load("Campfire", Camp);
            Tap("Submit");
            // The first word of the opening line identifies which talk file was picked.
            return Line.Split(' ')[0];
        }).Distinct().OrderBy(w => w);
        Assert.Equal(new[] { "Another", "Do", "Elf,", "You" }, heard); // the files 012, 12, 01 and 02
    }

    [Fact]
    public void BlankLinesInATalkFileAreSkipped()
    {
        // The real resource folder is saved here and restored in the finally block, so other tests
        // still read the shipped files.
        string shipped = Resources.Folder;
        Resources.Folder = Path.Combine(Path.GetTempPath(), "ta-talk");
        Directory.CreateDirectory(Path.Combine(Resources.Folder, "Dialogue"));
        // Each line starts with the speaker's index; blank lines sit between and after the two
        // lines.
        File.WriteAllText(Path.Combine(Resources.Folder, "Dialogue", "01-1.txt"), "0Pass the mead.\n\n1Aye.\n\n");
        try
        {
            Load("Overworld", Level.Managers);
            // The third hero is dead, so only heroes 0 and 1 can talk, which points at this 01
            // file.
            GameStatsManager.SetHP(new[] { 100, 120, 0 });
            Load("Campfire", Camp);
            Tap("Submit");
            Assert.Equal("Pass the mead. /Sprite0", Line);
            // The first Submit finishes typing the line and the second moves to the next one; the
            // blank line in between never shows.
            Tap("Submit");
            Tap("Submit");
            Assert.Equal("Aye. /Sprite1", Line);
        }
        finally { Resources.Folder = shipped; }
    }
}
