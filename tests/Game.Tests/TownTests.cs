/*
 * Builds the town scene by hand, wiring each button to a town, menu or Wordsmith method, and
 * drives it with moves, Submit, Cancel and time. Open builds the managers in a Boot scene and
 * loads the town on top of them; SaveTests reuses it. The tests check the gold display and
 * building entries, the blacksmith's upgrade tree and its stored levels, and the town menu's
 * animation, save slots, sound, controls and exit.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static TitleScene;
using static GameStatsManager;

/// <summary>The town scene as its inspector joins it: map, blacksmith, wordsmith and the town menu.</summary>
public static class TownScene
{
    static Button Btn(string label, Transform parent, Action onClick)
    {
        Button b = MakeButton(label, parent, onClick);
        b.gameObject.AddComponent<Image>();
        return b;
    }
    static GameObject Panel(string name, Transform parent) { return Make<Image>(name, parent).gameObject; }
    static T[] Many<T>(int n, Func<int, T> make) { return Enumerable.Range(0, n).Select(make).ToArray(); }

    /// <summary>
    /// Makes one blacksmith upgrade: up is the parent's index (-1 for none), children lists the
    /// indexes it unlocks, and cost and value hold one entry per level; its button buys by code.
    /// </summary>
    static town.Buyable Item(town t, Transform parent, int code, int up, int[] children, int[] cost, float[] value)
    {
        Button b = Btn("Item " + code, parent, () => t.BlacksmithBuy(code));
        return new town.Buyable {
            parent = up, children = children, UpgradeButton = b, UpgradeCost = cost, upgradeValue = value, flatUpgrade = true,
            Available = new Sprite(), Unavailable = new Sprite(), BoughtAnimation = Make<Image>("Bought", b.transform), ShineAnimation = Make<Image>("Shine", b.transform)
        };
    }

    public static town Build()
    {
        Make<EventSystem>("EventSystem").gameObject.AddComponent<MouselessInput>();
        Transform canvas = Make<Canvas>("Canvas").transform;
        town t = canvas.gameObject.AddComponent<town>();
        menu m = canvas.gameObject.AddComponent<menu>();
        t.buildingDescriptions = new[] { "", "The blacksmith", "The long hall", "The wordsmith" };
        t.buildingText = Make<Text>("Hover", canvas);
        t.Gold = Make<Text>("Gold", canvas);
        GameObject map = Panel("Map", canvas);
        string[] names = { "Blacksmith", "Long Hall", "Wordsmith" };
        Action[] enter = { t.EnableBlackSmith, t.EnterLongHall, t.EnableWordsmith };
        // The buildings are Blacksmith, Long Hall and Wordsmith, placed in one column that the
        // tests walk with vertical moves.
        t.buildings = Many(3, i => new town.Building { name = names[i], button = Btn(names[i], map.transform, enter[i]) });
        Column(t.buildings.Select(b => (Selectable)b.button).ToArray());
        // The marker becomes child 1 of the blacksmith button, the index the tests check.
        Make<Image>("Gold marker", t.buildings[0].button.transform);
        t.MenuButton = Btn("Menu", canvas, m.MenuClick);

        Transform bs = (t.Blacksmith = Panel("Blacksmith", canvas)).transform;
        t.BlacksmithType = Panel("Types", bs);
        Btn("Weapons", t.BlacksmithType.transform, () => t.SelectType(0));
        Btn("Armour", t.BlacksmithType.transform, () => t.SelectType(1));
        t.BlacksmithGoldIcon = Panel("Gold icon", bs);
        t.BlacksmithItemInfo = Many(5, i => Make<Text>("Info", bs));
        // Weapon 0 has two levels (100 and 300 gold, +2 and +3) and unlocks weapon 1 (500 gold,
        // +10); armour code 100 has one level.
        t.BlacksmithOffense = new[] {
            Item(t, bs, 0, -1, new[] { 1 }, new[] { 100, 300 }, new[] { 2f, 3f }),
            Item(t, bs, 1, 0, new int[0], new[] { 500 }, new[] { 10f }) };
        t.BlacksmithOffense[0].Otype = GameStatsManager.flatDamageBonuses.slash;
        t.BlacksmithDefense = new[] { Item(t, bs, 100, -1, new int[0], new[] { 200 }, new[] { 1f }) };

        Wordsmith w = t.wordsmithy = Make<Wordsmith>("Wordsmith", canvas);
        w.townMap = t;
        Transform h = (w.MainHolder = Panel("Holder", w.transform)).transform;
        w.Menu = Panel("Words menu", h);
        Btn("Words", w.Menu.transform, w.WordsOn);
        w.WordList = Panel("Word list", h);
        w.Characters = Panel("Heroes", h);
        // Six word buttons and six hero buttons, none with an action.
        for (int i = 0; i < 6; i++) { Btn("Word", w.WordList.transform, () => { }); Btn("Hero", w.Characters.transform, () => { }); }
        GameObject[] more = Many(5, i => Panel("Part", h));
        w.unlockedAddable = more[0]; w.tutorialWord = more[1]; w.tutorialEquip = more[2]; w.infoPanelPortraits = more[3]; w.selector = more[4];
        w.ControllerButtons = Many(3, i => Btn("Prompt", h, () => { }).image);
        w.mainText = Make<Text>("Words text", h);
        w.tiles = Make<Text>("Runes", h);

        m.menuPanel = Make<Image>("Menu panel", canvas);
        m.menuAnimation = Many(5, i => new Sprite());
        m.menuButton = t.MenuButton.gameObject;
        m.Buildings = map;
        Transform mb = (m.buttons = Panel("Menu buttons", canvas)).transform;
        Column(Btn("Save", mb, m.saveOptions), Btn("Sound", mb, m.SoundSettings), Btn("Controls", mb, m.ViewControls), Btn("Exit", mb, m.exitGame));
        m.screenShake = Make<Toggle>("Screen shake", mb);
        m.screenShake.onValueChanged.AddListener(on => m.setScreenShake());
        m.panelInput = Panel("Slots", canvas);
        // Slot i saves to index i, which is stored as SAVE plus i + 1, so slot 1 becomes SAVE2.
        m.filesButtons = Many(5, i => {
            Toggle slot = Make<Toggle>("Slot", m.panelInput.transform);
            Make<Text>("Text", slot.transform);
            slot.onValueChanged.AddListener(on => m.saveGame(i));
            return slot;
        });
        Column(m.filesButtons);
        m.Success = Panel("Saved", canvas);
        m.Sound = Panel("Sound", canvas);
        foreach (string bar in new[] { "Master", "Effects", "Music" }) Make<Scrollbar>(bar, m.Sound.transform);
        m.Controls = Panel("Controls", canvas);
        return t;
    }
}

public class TownTests : StandIn
{
    static string Selected() { return EventSystem.current.currentSelectedGameObject.name; }
    /// <summary>
    /// MapOn needs the menu button and every building enabled, and MapOff needs all of them
    /// disabled, so a half-enabled map fails both.
    /// </summary>
    static bool MapOn(town t) { return t.MenuButton.enabled && t.buildings.All(b => b.button.enabled); }
    static bool MapOff(town t) { return !t.MenuButton.enabled && !t.buildings.Any(b => b.button.enabled); }
    static bool On(Component c) { return c.gameObject.activeSelf; }

    /// <summary>The managers the title leaves (with portraits and gold), then the town.</summary>
    public static town Open(int gold)
    {
        Load("Boot", () => { BuildManagers(); return 0; });
        // Six empty portraits and the starting gold go in before the town is built.
        GameStatsManager.current.Portraits = new Sprite[6];
        addGold(gold);
        return Load("town", TownScene.Build);
    }

    [Fact]
    public void TownShowsGoldAndMarkerAndEntersWordsmithAndLongHall()
    {
        town t = Open(2500);
        Assert.Equal("2500", t.Gold.text);
        // With 2500 gold the blacksmith's marker is on; with 450 in the next test it is off.
        Assert.True(On(t.buildings[0].button.transform.GetChild(1)));
        // Focus starts on Long Hall: one move down reaches Wordsmith, and one move up later
        // returns to Long Hall.
        Move("Vertical", -1);
        Tap("Submit");
        Assert.True(t.wordsmithy.Menu.activeInHierarchy);
        Assert.Equal("", t.buildingText.text);
        Assert.True(MapOff(t));
        Tap("Cancel");
        Assert.False(t.wordsmithy.MainHolder.activeSelf);
        // Leaving the Wordsmith restores its description, text 3.
        Assert.Equal("The wordsmith", t.buildingText.text);
        Assert.True(MapOn(t));

        subtractGold(600);
        Move("Vertical", 1);
        // The gold text refreshes after the 600 are spent: 2500 - 600 = 1900.
        Assert.Equal("1900", t.Gold.text);
        Tap("Submit");
        Assert.Equal("LongHall", Application.loadedLevelName);
    }

    [Fact]
    public void BlacksmithSellsLevelsUnlocksChildrenAndStoresThem()
    {
        town t = Open(450);
        town.Buyable[] off = t.BlacksmithOffense;
        Assert.False(On(t.buildings[0].button.transform.GetChild(1)));
        Assert.Equal(off[1].Unavailable, off[1].UpgradeButton.image.sprite);
        Move("Vertical", 1);
        // The first Submit enters the blacksmith and the second picks weapons; weapon 1 stays
        // hidden until weapon 0 is bought.
        Tap("Submit");
        Tap("Submit");
        Assert.True(On(off[0].UpgradeButton) && !On(off[1].UpgradeButton));
        t.displayText(0);
        // Info texts 1 to 4 hold the level count, current bonus, next bonus and next cost.
        Assert.Equal(new[] { "0/2", "0 ", "+2", "100" }, t.BlacksmithItemInfo.Skip(1).Select(x => x.text));

        Tap("Submit");
        // 450 - 100 = 350 and slash damage is +2; the text moves to level 1, with +3 next for 300.
        Assert.Equal(350, getGold());
        Assert.Equal(2, getFlatDamage(flatDamageBonuses.slash));
        Assert.True(On(off[1].UpgradeButton));
        Assert.Equal(new[] { "1/2", "2 ", "+3", "300" }, t.BlacksmithItemInfo.Skip(1).Select(x => x.text));
        Assert.Equal(Color.white, t.BlacksmithItemInfo[4].color);
        Tap("Submit");
        Tap("Submit");
        // 350 - 300 = 50 leaves level 2 of 2 with a total of 5 (2 + 3), and the cost text turns
        // red.
        Assert.Equal(50, getGold());
        Assert.True(On(off[0].BoughtAnimation));
        Assert.Equal(new[] { "2/2", "5 ", "", "300" }, t.BlacksmithItemInfo.Skip(1).Select(x => x.text));
        Assert.Equal(Color.red, t.BlacksmithItemInfo[4].color);

        Host.Run(0.7f);
        Tap("Cancel");
        Assert.True(t.BlacksmithType.activeInHierarchy && !On(off[0].UpgradeButton));
        Tap("Cancel");
        Assert.False(t.Blacksmith.activeSelf);
        Assert.Equal("The blacksmith", t.buildingText.text);
        Move("Vertical", -1);
        Tap("Submit");
        // Entering the Long Hall leaves shop progress [0, 0] at 2, and a freshly loaded town shows
        // weapon 0 bought and weapon 1 available.
        Assert.Equal(2, GetShopProgress()[0, 0]);
        off = Load("town", TownScene.Build).BlacksmithOffense;
        Assert.True(On(off[0].BoughtAnimation));
        Assert.Equal(off[1].Available, off[1].UpgradeButton.image.sprite);
    }

    [Fact]
    public void TownMenuAnimatesSavesSetsOptionsAndExits()
    {
        town t = Open(0);
        menu m = t.GetComponent<menu>();
        // The older save in SAVE3 makes slot 2 read Game Save.
        PlayerPrefs.SetString("SAVE3", "// an older save");
        t.MenuButton.onClick.Invoke();
        Host.Step(0.05f);
        // After 0.05 s the panel shows the second opening picture.
        Assert.Equal(m.menuAnimation[1], m.menuPanel.sprite);
        Host.Step(0.2f); // a long frame ends the opening on its last picture
        Assert.Equal(m.menuAnimation[4], m.menuPanel.sprite);
        Assert.True(MapOff(t));
        Assert.Equal("Save", Selected());
        Tap("Submit");
        Assert.Equal(new[] { "Empty", "Empty", "Game Save", "Empty", "Empty" }, m.filesButtons.Select(f => f.GetComponentInChildren<Text>().text));
        Move("Vertical", -1);
        // One move down selects slot 1, which writes SAVE2.
        Tap("Submit");
        Assert.StartsWith("// Begin Save File", PlayerPrefs.GetString("SAVE2"));
        Assert.True(!m.panelInput.activeSelf && m.Success.activeSelf);
        Host.Step(0.2f); // and the closing on its first
        Assert.Equal(m.menuAnimation[0], m.menuPanel.sprite);
        Assert.True(MapOn(t));
        // Saving closes the menu, enables the map and gives focus back to Menu; the saved notice
        // is gone 2 s later.
        Assert.Equal("Menu", Selected());
        Host.Run(2f);
        Assert.False(m.Success.activeSelf);

        SoundManager.SetSFXVol(0.25f);
        t.MenuButton.onClick.Invoke();
        Host.Run(0.3f);
        m.screenShake.isOn = false;
        Assert.False(getScreenShake());
        Move("Vertical", -1);
        Tap("Submit");
        Scrollbar[] bars = m.Sound.GetComponentsInChildren<Scrollbar>();
        // Effects shows the 0.25 set above, while master and music are at 1.
        Assert.Equal(new[] { 1f, 0.25f, 1f }, bars.Select(b => b.value));
        bars[0].value = 0.5f;
        bars[2].value = 0.2f;
        Tap("Cancel");
        Assert.False(m.Sound.activeSelf);
        Assert.Equal(new[] { 0.5f, 0.25f, 0.2f }, new[] { SoundManager.GetMasterVol(), SoundManager.GetSFXVol(), SoundManager.GetBGMVol() });
        // Cancel returned focus to Save, so two moves down reach Controls.
        Move("Vertical", -1);
        Move("Vertical", -1);
        Tap("Submit");
        Assert.True(m.Controls.activeSelf);
        Tap("Cancel");
        Assert.False(m.Controls.activeSelf);
        Assert.Equal("Save", Selected());
        Tap("Cancel");
        // Cancel on the buttons closes the menu, and after 0.3 s the map is back.
        Host.Run(0.3f);
        Assert.True(!m.buttons.activeSelf && MapOn(t));

        // Exit reaches the Title after one step and destroys the GameStatsManager and the
        // SoundManager.
        m.exitGame();
        Host.Step();
        Assert.Equal("Title", Application.loadedLevelName);
        Assert.True(GameStatsManager.current == null && SoundManager.current == null);
    }
}
