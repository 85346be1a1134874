/*
 * Walks the Title menu with vertical moves, Submit and Cancel. The options sliders, screen shake
 * and data sharing must apply their values, and Info, the file list and Credits must open and hand
 * focus back.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class TitleOptionsTests : StandIn
{
    static string Selected() { return EventSystem.current.currentSelectedGameObject.name; }
    static void Down(int times) { for (int i = 0; i < times; i++) Move("Vertical", -1); }

    [Fact]
    public void OptionsShowAndApplyVolumesScreenShakeAndDataSharing()
    {
        Title title = Load("Title", () => TitleScene.Build());
        SoundManager.SetSFXVol(0.25f);
        // Menu order from New Game downward is Info, Load Game, Options, Credits, so three moves
        // reach Options.
        Down(3);
        Tap("Submit");
        Scrollbar[] bars = title.optionsPanel.GetComponentsInChildren<Scrollbar>();
        // The bars are master, effects and music; effects shows the 0.25 set before opening.
        Assert.Equal(new[] { 1f, 0.25f, 1f }, bars.Select(b => b.value));
        Assert.Equal("Master", Selected());
        bars[0].value = 0.5f;
        bars[2].value = 0.2f;
        // From Master, three moves reach the screen shake entry and one more reaches data sharing.
        Down(3);
        Tap("Submit");
        Assert.False(GameStatsManager.getScreenShake());
        Down(1);
        Tap("Submit");
        Assert.Equal(0, PlayerPrefs.GetInt("AllowData"));
        Assert.False(MyAnalytics.allowAnalytics);
        // A second Submit turns sharing back on, leaving the static flag as the next test expects.
        Tap("Submit");
        Assert.True(MyAnalytics.allowAnalytics);

        Tap("Cancel");
        Assert.False(title.optionsPanel.activeSelf);
        Assert.Equal(new[] { 0.5f, 0.25f, 0.2f }, new[] { SoundManager.GetMasterVol(), SoundManager.GetSFXVol(), SoundManager.GetBGMVol() });
        Assert.Equal("Options", Selected());
    }

    [Fact]
    public void InfoAndFilesCloseOnCancelFocusReturnsAndCreditsLoad()
    {
        Title title = Load("Title", () => TitleScene.Build());
        Down(1);
        Tap("Submit");
        Assert.True(title.Info.activeSelf);
        Tap("Cancel");
        Assert.False(title.Info.activeSelf);
        Assert.Equal("Info", Selected());

        Down(1);
        Tap("Submit");
        Assert.True(title.fileList.activeSelf);
        Tap("Cancel");
        Assert.False(title.fileList.activeSelf);
        Assert.True(title.menuButtons.All(b => b.enabled));
        Assert.Equal("Load Game", Selected());

        // With nothing selected, the next step selects New Game again.
        EventSystem.current.SetSelectedGameObject(null);
        Host.Step();
        Assert.Equal("New Game", Selected());
        Down(4);
        Tap("Submit");
        Assert.Equal("Credits", Application.loadedLevelName);
    }
}
