/*
 * Builds the overworld map with a camera and ten nodes for levels 2 to 11, each calling
 * LevelLoadWrap with its level. With progress 3 the test checks node animations, which nodes are
 * enabled, hover text and glow, and camera movement. It also checks that a level past progress
 * won't load while one within it does and empties gold and food, and that the tutorial shows only
 * on the first visit.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TitleScene;

public class OverworldTests : StandIn
{
    static Overworld BuildOverworld()
    {
        Boot.Events();
        Make<PartyManager>("PartyManager");
        Overworld map = Make<Overworld>("Map");
        map.Tutorial = Make<Image>("Tutorial", map.transform).gameObject;
        map.Portraits = Enumerable.Range(0, 3).Select(i => Make<Image>("Hero", map.transform)).ToArray();
        map.levelBox = Make<Text>("Level", map.transform);
        map.portal = Make<Image>("Portal", map.transform);
        map.selectedGlow = Make<Image>("Glow", map.transform);
        map.controllers = new[] { "cleared", "next", "locked" }.Select(n => new RuntimeAnimatorController { name = n }).ToArray();
        // Node i stands for level i + 2 and sits at x 100 times i.
        map.nodes = Enumerable.Range(2, 10).Select(level => MakeButton(Overworld.Levels[level], map.transform, () => map.LevelLoadWrap(level))).ToArray();
        for (int i = 0; i < 10; i++)
        {
            map.nodes[i].gameObject.AddComponent<Animator>();
            map.nodes[i].transform.position = new Vector3(100 * i, 40, 0);
        }
        OverworldCamera cam = Make<Camera>("Main Camera").gameObject.AddComponent<OverworldCamera>();
        cam.transform.position = new Vector3(0, 0, -10);
        return map;
    }

    [Fact]
    public void NodesFollowProgressAndALevelWithinItLoadsWithAFreshPurse()
    {
        Boot.Managers();
        GameStatsManager.LoadProgress(3);
        Overworld map = Load("Overworld", BuildOverworld);
        // Progress 3 marks nodes 0 to 2 cleared, node 3 next and the rest locked. Only the next
        // node's button is enabled, not node 4's.
        Assert.Equal(new[] { "cleared", "cleared", "cleared", "next", "locked", "locked", "locked", "locked", "locked", "locked" },
                     map.nodes.Select(n => n.animator.runtimeAnimatorController.name));
        Assert.Equal(new[] { true, false }, new[] { map.nodes[3].enabled, map.nodes[4].enabled });
        Assert.True(map.Tutorial.activeSelf);
        Assert.Equal(new[] { 100, 100, 100 }, GameStatsManager.GetHP());

        // Hovering level 4 shows "Midgard 3" and moves the glow onto nodes[2] at x 200.
        map.nodeHover(4);
        Assert.Equal(("Midgard 3", true, 1f), (map.levelBox.text, map.portal.gameObject.activeSelf, map.selectedGlow.transform.localScale.x));
        Assert.Equal(map.nodes[2].transform.position, map.selectedGlow.transform.position);
        Transform cam = OverworldCamera.current.transform;
        Host.Run(3);
        // After 3 s the camera has left 0 but not reached 200.
        Assert.InRange(cam.position.x, 1f, 199f);

        PartyManager.AddGold(40);
        PartyManager.AddFood();
        // Level 6 is past progress, so the scene stays and gold stays 40.
        map.LevelLoadWrap(6);
        Host.Step();
        Assert.Equal(("Overworld", 40), (Application.loadedLevelName, PartyManager.GetGold()));
        // Level 5 is node 3, the next one. It loads Midgard4 with gold and food reset, progress
        // unchanged, and an analytics Load hit.
        map.LevelLoadWrap(5);
        Host.Step();
        Assert.Equal("Midgard4", Application.loadedLevelName);
        Assert.Equal((0, 0, 3), (PartyManager.GetGold(), PartyManager.GetFood(), GameStatsManager.getLevelProgress()));
        EventHitBuilder hit = (EventHitBuilder)MyAnalytics.googleAnalytics.hits.Last();
        Assert.Equal(("Load", "Midgard4"), (hit.category, hit.action));

        // On a second visit the tutorial stays hidden.
        map = Load("Overworld", BuildOverworld);
        Assert.False(map.Tutorial.activeSelf);
    }
}
