/*
 * Drives the town's wordsmith through its menus: buying a word with tiles, equipping it, storing
 * progress on leaving, and removing a word from one hero or from all. BuildTown adds the UI parts
 * the flows reach, seven tiles per word button, six add buttons with matching portraits, a
 * scrollbar and a sprite named "bought" for owned words. Words reads a hero's equipped word types
 * back from GameStatsManager, which is where both tests check the result.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TitleScene;
using Buff = WordsmithBuff.BuffType;

public class WordsmithTests : StandIn
{
    /// <summary>The town scene, with the wordsmith parts that its flows use: tiles on each word, add buttons, portraits, the scrollbar.</summary>
    static Wordsmith BuildTown()
    {
        Wordsmith ws = TownScene.Build().wordsmithy;
        foreach (Button word in ws.WordList.GetComponentsInChildren<Button>())
            for (int t = 0; t < 7; t++) Make<Animator>("Tile", word.transform).gameObject.AddComponent<Image>();
        ws.infoPanelPortraits = new GameObject("Portraits");
        ws.infoPanelPortraits.transform.SetParent(ws.MainHolder.transform, false);
        for (int i = 0; i < 6; i++)
        {
            // The loop variable is copied so each button attaches its own index rather than the
            // final value 6.
            int n = i;
            MakeButton("Add", ws.unlockedAddable.transform, () => ws.AttachBuff(n));
            Make<Image>("Portrait", ws.infoPanelPortraits.transform);
        }
        ws.wordScroll = Make<Scrollbar>("Scroll", ws.transform);
        ws.boughtWord = new Sprite { name = "bought" };
        return ws;
    }

    /// <summary>
    /// Hero indices here are game hero numbers, not menu slots.
    /// </summary>
    static Buff[] Words(int hero) { return GameStatsManager.getAllEffects()[hero].Cast<WordsmithBuff>().Select(b => b.GetBuffType()).ToArray(); }

    [Fact]
    public void RunesBuyAWordThatIsEquippedChangedAndStoredOnLeaving()
    {
        Boot.Managers();
        GameStatsManager.SetCharacterState(2, true);
        GameStatsManager.addTiles(4);
        // Word 2 already has progress 5; every other word starts at 0.
        GameStatsManager.setWordProgress(new[] { 0, 0, 5, 0, 0, 0 });
        Wordsmith ws = Load("town", BuildTown);

        // The first visit shows the word tutorial; Submit after 0.3 s closes it.
        ws.townMap.EnableWordsmith();
        Tap("Submit");
        Assert.True(ws.tutorialWord.activeSelf);
        Host.Run(0.3f);
        Tap("Submit");
        Assert.False(ws.tutorialWord.activeSelf);

        // Four clicks on word 4 spend 3 of the 4 tiles, leaving 1, and mark the word as bought.
        for (int i = 0; i < 4; i++) ws.ClickWord(4);
        Assert.Equal(("1", 1), (ws.tiles.text, GameStatsManager.getTiles()));
        Assert.Equal("bought", ws.WordList.GetComponentsInChildren<Button>()[4].image.sprite.name);

        Tap("Cancel");
        ws.CharOn();
        Assert.True(ws.tutorialEquip.activeSelf);
        Host.Run(0.3f);
        Tap("Submit");
        Assert.False(ws.tutorialEquip.activeSelf);
        // Only heroes 0 and 2 are unlocked, so slot 1 is hero 2.
        ws.HoverCharacter(1);
        ws.ShowToAdd();
        Assert.Equal(new[] { "Damage Resist", "KnockBack" }, ws.unlockedAddable.GetComponentsInChildren<Text>().Select(t => t.text));
        ws.AttachBuff(0);
        ws.ShowToAdd();
        // Attaching a second word replaces the first, so hero 2 ends with only KnockBack and hero
        // 0 gets nothing.
        ws.AttachBuff(1);
        Assert.Empty(Words(0));
        Assert.Equal(new[] { Buff.BuffKnockBack }, Words(2));
        ws.HoverCharacter(1);
        Assert.Equal("Equipped : KnockBack", ws.mainText.text);

        Tap("Cancel");
        Tap("Cancel");
        Assert.False(ws.MainHolder.activeSelf);
        // Leaving stores word 4's progress as 3, the tiles spent on it.
        Assert.Equal(new[] { 0, 0, 5, 0, 3, 0 }, GameStatsManager.getWordProgress());
        ws.townMap.EnableWordsmith();
        ws.WordsOn();
        ws.CharOn();
        // Tutorials that have been seen once stay hidden on later visits.
        Assert.False(ws.tutorialWord.activeSelf || ws.tutorialEquip.activeSelf);
    }

    /// <summary>Issue 8: heroes 0, 2 and 4 are unlocked, so they sit in slots 0 to 2 (hero 4 in slot 2) and slots 3 to 5 hold no hero.</summary>
    [Fact]
    public void RemovingAWordFromOneHeroOrFromAllClearsItInTheStatsPastLockedHeroes()
    {
        Boot.Managers();
        GameStatsManager.SetCharacterState(2, true);
        GameStatsManager.SetCharacterState(4, true);
        // Marks both tutorials as seen so neither blocks the menu.
        GameStatsManager.current.tutorialWordsmithWord = GameStatsManager.current.tutorialWordsmithEquip = true;
        foreach (int hero in new[] { 0, 2, 4 }) GameStatsManager.AddEffect(hero, Buff.BuffKnockBack);
        Wordsmith ws = Load("town", BuildTown);
        ws.townMap.EnableWordsmith();
        ws.CharOn();
        ws.HoverCharacter(1);
        // Slot 1 is hero 2, so only hero 2 loses the word, giving counts 1, 0, 1.
        Tap("NextChar");
        Assert.Equal(new[] { 1, 0, 1 }, new[] { 0, 2, 4 }.Select(h => Words(h).Length));
        Tap("Cancel");
        ws.WordsOn();
        ws.HoverWord(4);
        // The word panel shows one portrait per hero still wearing the word, heroes 0 and 4.
        Assert.Equal(2, ws.infoPanelPortraits.GetComponentsInChildren<Image>().Length);
        Tap("NextChar");
        // Removing from all clears every hero's effects, hero 4 in slot 2 included.
        Assert.Empty(GameStatsManager.getAllEffects().SelectMany(e => e));
        Assert.Empty(ws.infoPanelPortraits.GetComponentsInChildren<Image>());
    }
}
