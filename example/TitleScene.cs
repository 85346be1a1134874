/*
 * Builds the Title scene in code. BuildManagers first creates the shared objects: the stats
 * manager holding one component per hero type, sound, analytics, and an event system with
 * MouselessInput. Build then creates a Canvas carrying the Title component and fills Title's
 * fields with the menu buttons, info text, options panel, save-slot list and status panel. Make
 * and MakeButton create each object under its parent, and Column links a run of selectables for up
 * and down navigation. Build adds Title before making any control, because every handler it wires
 * is one of Title's methods or fields.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host's part for the Title scene: its objects as the scene holds them, joined as the
/// scene's inspector joins them.
/// </summary>
public static class TitleScene
{
    public static readonly Type[] HeroTypes = { typeof(Dwarf), typeof(Elf), typeof(Warrior), typeof(Witch), typeof(Valkyrie), typeof(DarkElf) };

    /// <summary>A new object with one component, under a parent.</summary>
    public static T Make<T>(string name, Transform parent = null) where T : Component
    {
        GameObject go = new GameObject(name);
        // Passing false keeps the new object's local position, rotation and scale instead of
        // preserving its world placement. A null parent leaves the object at the scene root, as
        // BuildManagers relies on.
        go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    /// <summary>A button with its label, wired to a handler.</summary>
    public static Button MakeButton(string label, Transform parent, Action onClick)
    {
        Button b = Make<Button>(label, parent);
        Make<Text>("Text", b.transform).text = label;
        // AddListener takes a UnityAction, so the lambda adapts the plain Action to it.
        b.onClick.AddListener(() => onClick());
        return b;
    }

    /// <summary>Selectables in a column: up and down move between neighbours.</summary>
    public static void Column(params Selectable[] items)
    {
        // Ends don't wrap. For three items a, b, c, a gets up null and down b, b gets up a and
        // down c, and c gets up b and down null.
        for (int i = 0; i < items.Length; i++)
            items[i].navigation = new Navigation {
                mode = NavigationMode.Explicit,
                selectOnUp = i > 0 ? items[i - 1] : null,
                selectOnDown = i + 1 < items.Length ? items[i + 1] : null
            };
    }

    /// <summary>The objects every scene starts from: stats with the six heroes, sound, analytics, events.</summary>
    public static void BuildManagers()
    {
        GameStatsManager stats = Make<GameStatsManager>("GameStatsManager");
        // Sized from HeroTypes, so characters[i] always holds the component of HeroTypes[i], in
        // the order Dwarf, Elf, Warrior, Witch, Valkyrie, DarkElf.
        stats.characters = new CharacterClass[HeroTypes.Length];
        for (int i = 0; i < HeroTypes.Length; i++)
        {
            CharacterClass hero = (CharacterClass)Host.Prefab(HeroTypes[i].Name).AddComponent(HeroTypes[i]);
            // Both values are set to 100, so every hero starts at full health.
            hero.maxHealth = hero.health = 100;
            stats.characters[i] = hero;
        }
        Make<SoundManager>("SoundManager");
        GameObject analytics = new GameObject("Analytics");
        analytics.AddComponent<GoogleAnalyticsV3>();
        analytics.AddComponent<MyAnalytics>();
        Make<EventSystem>("EventSystem").gameObject.AddComponent<MouselessInput>();
    }

    public static Title Build()
    {
        BuildManagers();
        Canvas canvas = Make<Canvas>("Canvas");
        Title title = canvas.gameObject.AddComponent<Title>();
        title.titleBGM = new AudioClip { name = "title" };

        title.menuButtons = new[] {
            MakeButton("New Game", canvas.transform, title.NewGameStart),
            MakeButton("Info", canvas.transform, title.ShowInfo),
            MakeButton("Load Game", canvas.transform, title.getFiles),
            MakeButton("Options", canvas.transform, title.ShowOptions),
            MakeButton("Credits", canvas.transform, title.GoToCredits)
        };
        // Navigation follows the array order, from New Game down to Credits.
        Column(title.menuButtons);

        title.Info = Make<Text>("Info", canvas.transform).gameObject;
        title.Info.GetComponent<Text>().text = "A Norse tale of six heroes.";

        title.optionsPanel = Make<Image>("Options", canvas.transform).gameObject;
        Scrollbar[] bars = new Scrollbar[3];
        string[] barNames = { "Master", "Effects", "Music" };
        for (int i = 0; i < 3; i++) bars[i] = Make<Scrollbar>(barNames[i], title.optionsPanel.transform);
        title.screenShake = Make<Toggle>("Screen Shake", title.optionsPanel.transform);
        title.screenShake.onValueChanged.AddListener(on => title.setScreenShake());
        title.allowData = Make<Toggle>("Share Data", title.optionsPanel.transform);
        // The toggle is set on before its listener is attached, so this does not call
        // SetAnalytics.
        title.allowData.isOn = true;
        title.allowData.onValueChanged.AddListener(on => MyAnalytics.current.SetAnalytics(on));
        Column(bars[0], bars[1], bars[2], title.screenShake, title.allowData);
        // The first scrollbar heads the options column, so optionsFirst is the top of that
        // navigation chain.
        title.optionsFirst = bars[0].gameObject;
        title.optionsPanel.SetActive(false);

        title.fileList = Make<Image>("Files", canvas.transform).gameObject;
        title.filesButtons = new Toggle[5];
        for (int i = 0; i < 5; i++)
        {
            // Each listener captures its own copy of the index. Capturing i itself would make
            // every slot load 5, the loop's final value. Slot 1 calls load(0), and Slot 5 calls
            // load(4).
            int slot = i;
            title.filesButtons[i] = Make<Toggle>("Slot " + (i + 1), title.fileList.transform);
            Make<Text>("Text", title.filesButtons[i].transform);
            // The listener runs on every value change, on or off, and passes only the slot index.
            title.filesButtons[i].onValueChanged.AddListener(on => title.load(slot));
        }
        Column(title.filesButtons);

        title.statusPanel = Make<Image>("Status", canvas.transform).gameObject;
        title.statusText = Make<Text>("Text", title.statusPanel.transform);
        return title;
    }
}
