/*
 * Starts a new game from the Title and checks the Lore load, the default data sharing and the
 * party order.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TitleTests : StandIn
{
    [Fact]
    public void NewGameFromTheMenuSetsThePartyAndLoadsLore()
    {
        Title title = Load("Title", () => TitleScene.Build());
        Assert.False(title.fileList.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("AllowData"));
        Assert.Equal("New Game", EventSystem.current.currentSelectedGameObject.name);
        Tap("Submit");
        Assert.Equal("Lore", Application.loadedLevelName);
        // New Game sets the party to heroes 0, 1 and 2 in that order.
        Assert.Equal(new[] { 0, 1, 2 }, GameStatsManager.getPartyIndex());
    }
}
