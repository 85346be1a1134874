/*
 * Builds the level intro screen and the pause menu in code and drives them through Tap, Move and
 * Host.Run. The intro test checks the biome and floor text for the scene name and saved progress,
 * the five progress nodes, and that input stays blocked for four seconds. The pause test walks the
 * menu in its column order. Sound writes three volumes and the screen shake flag by the time
 * Cancel returns, Controls opens and closes, and Town resets progress, clears the party and
 * restarts time.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static TitleScene;

public class LevelUiTests : StandIn
{
    /// <summary>
    /// Builds the intro canvas with a hidden LevelScreen and five node images. The three sprites
    /// are named visited, current and locked, so assertions can read each node's state by sprite
    /// name.
    /// </summary>
    static LevelScript Intro()
    {
        BuildManagers();
        LevelScript intro = Make<Canvas>("Canvas").gameObject.AddComponent<LevelScript>();
        intro.LevelScreen = Make<Image>("Level Screen", intro.transform).gameObject;
        Transform screen = intro.LevelScreen.transform;
        intro.Biome = Make<Text>("Biome", screen);
        intro.Level = Make<Text>("Floor", screen);
        intro.hintBox = Make<Text>("Hint", screen);
        intro.nodes = Enumerable.Range(0, 5).Select(i => Make<Image>("Node" + i, screen)).ToArray();
        intro.visited = new Sprite { name = "visited" };
        intro.current = new Sprite { name = "current" };
        intro.locked = new Sprite { name = "locked" };
        intro.GameHints = new[] { "Food heals the party at the campfire." };
        intro.LevelScreen.SetActive(false);
        return intro;
    }

    [Fact]
    public void TheIntroNamesBiomeAndFloorAndBlocksInputForFourSeconds()
    {
        // Managers are built under an Overworld scene before progress is set on them.
        Load("Overworld", () => { BuildManagers(); return 0; });
        GameStatsManager.SetLevelProgress(7);
        LevelScript intro = Load("Jotunheim2", Intro);
        Assert.Equal(("Jotunheim", "Floor 3", "Food heals the party at the campfire."), (intro.Biome.text, intro.Level.text, intro.hintBox.text));
        // With progress 7 the first two nodes show visited, the third current and the last two
        // locked.
        Assert.Equal(new[] { "visited", "visited", "current", "locked", "locked" }, intro.nodes.Select(n => n.sprite.name));
        // At 3.8 s, still under four seconds, input stays blocked and the screen stays up. By 4.0
        // s both are released.
        Host.Run(3.8f);
        Assert.True(InputManager.blocked && intro.LevelScreen.activeSelf);
        Host.Run(0.2f);
        Assert.False(InputManager.blocked || intro.LevelScreen.activeSelf);
    }

    /// <summary>
    /// Puts the pause menu on top of the intro. The button order Resume, Sound, Controls, Town
    /// fixes the indexes Choose uses. The scrollbars Master, Effects and Music map to the
    /// SoundManager master, SFX and BGM volumes.
    /// </summary>
    static Pause PauseMenu()
    {
        Intro();
        Make<PartyManager>("PartyManager");
        Pause pause = Make<Canvas>("Canvas").gameObject.AddComponent<Pause>();
        pause.PausePanel = Make<Image>("Pause", pause.transform).gameObject;
        Transform panel = pause.PausePanel.transform;
        Column(MakeButton("Resume", panel, pause.Close), MakeButton("Sound", panel, pause.SoundSettings),
            MakeButton("Controls", panel, pause.ViewControls), MakeButton("Town", panel, pause.ReturnToTown));
        pause.SoundPanel = Make<Image>("Sound", pause.transform).gameObject;
        foreach (string bar in new[] { "Master", "Effects", "Music" }) Make<Scrollbar>(bar, pause.SoundPanel.transform);
        pause.screenShake = Make<Toggle>("Screen Shake", pause.SoundPanel.transform);
        // The toggle's listener calls setScreenShake, so a change to isOn reaches
        // GameStatsManager.
        pause.screenShake.onValueChanged.AddListener(on => pause.setScreenShake());
        pause.Controls = Make<Image>("Controls", pause.transform).gameObject;
        return pause;
    }

    /// <summary>
    /// Moves down the given number of times from the selected button, then submits. Starting on
    /// Resume, 1 picks Sound, 2 Controls and 3 Town.
    /// </summary>
    static void Choose(int down)
    {
        for (int i = 0; i < down; i++) Move("Vertical", -1);
        Tap("Submit");
    }

    [Fact]
    public void PauseStopsTimeSetsTheSoundShowsControlsAndReturnsToTown()
    {
        // InputManager.blocked is static, so it is cleared before the scene is built.
        InputManager.blocked = false;
        Pause pause = Load("Midgard2", PauseMenu);
        // 4.1 s passes the intro's four-second input block, so Start is read.
        Host.Run(4.1f);
        Assert.False(pause.PausePanel.activeSelf || pause.SoundPanel.activeSelf || pause.Controls.activeSelf);
        Assert.True(pause.screenShake.isOn);
        Tap("Start");
        Assert.True(pause.PausePanel.activeSelf && InputManager.blocked && Time.timeScale == 0);
        Assert.Equal("Resume", EventSystem.current.currentSelectedGameObject.name);

        Choose(1);
        Scrollbar[] bars = pause.SoundPanel.GetComponentsInChildren<Scrollbar>();
        Assert.Equal(new[] { 1f, 1f, 1f }, bars.Select(b => b.value));
        Assert.Equal("Master", EventSystem.current.currentSelectedGameObject.name);
        bars[0].value = 0.5f;
        bars[1].value = 0.75f;
        bars[2].value = 0.25f;
        pause.screenShake.isOn = false;
        // Cancel leaves the sound panel. The values set on the bars and the toggle are then found
        // in SoundManager and GameStatsManager.
        Tap("Cancel");
        Assert.Equal((0.5f, 0.75f, 0.25f), (SoundManager.GetMasterVol(), SoundManager.GetSFXVol(), SoundManager.GetBGMVol()));
        Assert.False(GameStatsManager.getScreenShake());
        Assert.True(pause.PausePanel.activeSelf && !pause.SoundPanel.activeSelf);

        Choose(2);
        Assert.True(pause.Controls.activeSelf);
        Tap("Cancel");
        Assert.True(pause.PausePanel.activeSelf && !pause.Controls.activeSelf);
        // A second Cancel closes the pause menu, unblocking input and setting the time scale back
        // to 1.
        Tap("Cancel");
        Assert.False(pause.PausePanel.activeSelf || InputManager.blocked || Time.timeScale != 1);

        // Progress is set to 3 before going to town, so the assertion shows the Town choice resets
        // it to 0.
        GameStatsManager.SetLevelProgress(3);
        Tap("Start");
        Choose(3);
        Assert.Equal("town", Application.loadedLevelName);
        Assert.Equal(0, GameStatsManager.getLevelProgress());
        Assert.True(PartyManager.current == null);
        Assert.Equal(1, Time.timeScale);
    }
}
