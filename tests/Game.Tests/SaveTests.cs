/*
 * Saves a town game holding gold, runes, progress, kills, shop and word levels, an effect and a
 * percentage bonus. It then resets the host onto the same prefs file and loads that save from the
 * Title's file list. Every value must come back, and the run must then move from the Title to the
 * town.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameStatsManager;

public class SaveTests : StandIn
{
    [Fact]
    public void TownSaveLoadsFromTheTitleAfterARestart()
    {
        // The file is deleted first so that no saves from an earlier run show in the file list.
        string prefs = Path.Combine(Path.GetTempPath(), "ta-save-test.prefs");
        File.Delete(prefs);
        Host.SetPrefsFile(prefs);
        menu m = TownTests.Open(1234).GetComponent<menu>();
        addTiles(7);
        SetCharacterState(3, true);
        LoadProgress(4);
        LoadEnemiesKilled(12);
        GetShopProgress()[1, 9] = 2;
        getWordProgress()[5] = 6;
        AddEffect(2, WordsmithBuff.BuffType.BuffDR);
        AddPercentage(percentBonuses.wood, 2.5f);
        float[] bonuses = upgradeSave();
        // Slot index 1 is stored under key SAVE2, one above the index.
        m.saveGame(1);
        Assert.Contains("\ng 1234\n", PlayerPrefs.GetString("SAVE2"));

        Host.Reset();
        Host.SetPrefsFile(prefs);
        LoadEnemiesKilled(0); // a new run starts the static count afresh
        Title title = Load("Title", () => TitleScene.Build());
        Move("Vertical", -1);
        Move("Vertical", -1);
        Tap("Submit");
        Assert.Equal(new[] { "Empty", "Game Save", "Empty", "Empty", "Empty" }, title.filesButtons.Select(f => f.GetComponentInChildren<Text>().text));
        // The focus is on the save.
        Tap("Submit");
        Assert.Equal("File loaded", title.statusText.text);
        Assert.Equal(new[] { 1234, 7, 4, 12, 2, 6 }, new[] { getGold(), getTiles(), getOverallProgress(), GetEnemiesKilled(), GetShopProgress()[1, 9], getWordProgress()[5] });
        Assert.Equal(new[] { true, false, false, true, false, false }, GetCharactersUnlocked());
        Assert.Equal(new[] { 0, 0, 1, 0, 0, 0 }, getAllEffects().Select(e => e.Count));
        Assert.IsType<BuffDR>(getAllEffects()[2][0]);
        Assert.Equal(bonuses, upgradeSave());
        // The town load is delayed: the scene is still Title after 1.4 s and is town by 1.6 s.
        Host.Run(1.4f);
        Assert.Equal("Title", Application.loadedLevelName);
        Host.Run(0.2f);
        Assert.Equal("town", Application.loadedLevelName);
    }
}
