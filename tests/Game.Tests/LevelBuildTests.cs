/*
 * Builds levels from generated blocks using three loaders: random by height, by difficulty
 * segment, and by name. It also adds a ghost spawner listener. The tests check block order, tile
 * positions, camera bounds, the level end, and which blocks are shown as the hero moves. Each test
 * gives Load a scene name and a builder, and the returned Level.Parts holds the Display texts, the
 * Handler's loadedBlocks and the Camera. Maps and Shown turn those parts into plain arrays, so one
 * assertion covers every block in order.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelBuildTests : StandIn
{
    /// <summary>
    /// Keeps only the Display texts at even positions (0, 2, 4 and so on), which gives one map name
    /// per block in load order.
    /// </summary>
    static string[] Maps(Level.Parts level)
    {
        return level.Display.GetComponentsInChildren<Text>().Where((t, i) => i % 2 == 0).Select(t => t.text).ToArray();
    }

    /// <summary>
    /// A block counts as shown when its first tile is active, so every block needs at least one
    /// tile.
    /// </summary>
    static bool[] Shown(Level.Parts level)
    {
        return level.Handler.loadedBlocks.Select(b => b.tiles[0].gameObject.activeSelf).ToArray();
    }

    [Fact]
    public void RandomLevelChainsBlocksByHeightAndShowsOnlyTheHerosBlockAndNeighbours()
    {
        Level.Parts level = Load("Level1", () => Level.Build<BlockLoader>(l => l.startBiome = true));
        string[] maps = Maps(level);
        Assert.Equal("startBiome", maps[0]);
        Assert.Contains(maps[1], new[] { "down1", "down2" });
        Assert.Contains(maps[2], new[] { "flat1", "flat2" });
        Assert.Equal("end", maps[3]);
        Assert.Equal(4, level.Handler.loadedBlocks.Length);
        Assert.False(level.Display.GetComponent<Canvas>().enabled);

        LoadedBlock start = level.Handler.StartBlock;
        // The start block holds 80 tiles plus a row of 20 at y -64. One tile sits at (1216, 192),
        // which is column 19, row 3 at 64 units per tile.
        Assert.Equal(80 + 20, start.tiles.Length);
        Assert.Equal(20, start.tiles.Count(t => t.transform.position.y == -64));
        Assert.Contains(start.tiles, t => t.transform.position == new Vector3(19 * 64, 3 * 64, 0));
        LoadedBlock middle = level.Handler.loadedBlocks[2];
        // The block at index 2 starts at x 2560. flat1's enemy at 3328 is column 12 within it, and
        // flat2's scenery at 2880 is column 5, the same offset the named-loader test finds in its
        // first block.
        if (maps[2] == "flat1") Assert.Equal(new Vector3(52 * 64, 128, -1), middle.enemies.Single().transform.position);
        else Assert.Equal(new Vector3(45 * 64, 128, 1), middle.scenery.Single().transform.position);

        // Four blocks of 1280 end at 5120. The camera's right limit stops 640 short of that, and
        // the LevelEnd sits exactly at 5120.
        Assert.Equal(4 * 1280 - 640, level.Camera.MaxX);
        Assert.Equal(4 * 1280, Object.FindObjectOfType<LevelEnd>().transform.position.x);
        Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name == "LevelStart(Clone)");
        Host.Run(0.5f);
        Assert.Equal(264f, PartyManager.GetPlayerPosition().y, 1);
        Assert.Equal(new[] { true, true, false, false }, Shown(level));
        // Left of the first block for some frames, the first block and its neighbour stay shown.
        PartyManager.GetCurrentChar().transform.position = new Vector3(-100, 264, 0);
        Host.Run(0.1f);
        Assert.Equal(new[] { true, true, false, false }, Shown(level));

        // x 2660 falls in block 2 (2560 to 3840), so blocks 1 to 3 are shown and block 0 is
        // hidden.
        PartyManager.GetCurrentChar().transform.position = new Vector3(2 * 1280 + 100, 200, 0);
        Host.Run(0.1f);
        Assert.Equal(new[] { false, true, true, true }, Shown(level));
        // The enemies and scenery of a shown block are active too, not just its tiles.
        Assert.All(middle.enemies.Concat<Component>(middle.scenery), c => Assert.True(c.gameObject.activeSelf));
    }

    [Fact]
    public void DifficultyLoaderFillsEachSegmentAtItsDifficultyAndMeetsTheEnd()
    {
        // Two segments of width 1, at difficulty 2 then 1, give one block each between the start
        // and end blocks, which both get difficulty 0.
        DifficultyValue[] segments = { new DifficultyValue { difficulty = 2, width = 1 }, new DifficultyValue { difficulty = 1, width = 1 } };
        Level.Parts level = Load("Level1", () => Level.Build<DiffBlockLoader>(l => { l.startBiome = true; l.blockDifficulties = segments; }));
        Assert.Equal(new[] { "startBiome", "down2", "flat1", "end" }, Maps(level));
        Assert.Equal(new[] { 0, 2, 1, 0 }, level.Handler.loadedBlocks.Select(b => b.difficulty));
        Assert.Equal(4 * 1280 - 640, level.Camera.MaxX);
    }

    [Fact]
    public void NamedLoaderPlacesTheNamedBlocksThenTheEnd()
    {
        // Without startBiome no LevelStart object is made and the first named block becomes the
        // StartBlock. endBiome closes the level with "endBiome" instead of "end".
        Level.Parts level = Load("Level1", () => Level.Build<ByNameLoader>(l => { l.names = new[] { "flat2", "down1" }; l.endBiome = true; }));
        Assert.Equal(new[] { "flat2", "down1", "endBiome" }, Maps(level));
        Assert.Equal(new Vector3(5 * 64, 128, 1), level.Handler.StartBlock.scenery.Single().transform.position);
        // Three blocks of 1280 put the end at 3840.
        Assert.Equal(3 * 1280, Object.FindObjectOfType<LevelEnd>().transform.position.x);
        Assert.DoesNotContain(Object.FindObjectsOfType<Transform>(), t => t.name == "LevelStart(Clone)");
    }

    [Fact]
    public void GhostSpawnerGivesBlocksWithEnemiesAFylgiaSkippingTheGapShownWithItsBlock()
    {
        Level.Parts level = Load("Level1", () =>
        {
            Level.Parts parts = Level.Build<ByNameLoader>(l => l.names = new[] { "flat1", "flat1", "flat1" });
            GhostSpawner ghosts = TitleScene.Make<GhostSpawner>("Ghosts");
            ghosts.fylgiaPrefab = Level.Foe<Fylgia>("Fylgia");
            // spawnChance 1 gives every eligible block a Fylgia, and minBlockGap 1 makes the block
            // after each one go without.
            ghosts.spawnChance = 1;
            ghosts.minBlockGap = 1;
            parts.Handler.listeners = new PostLoader[] { ghosts };
            return parts;
        });
        LoadedBlock[] blocks = level.Handler.loadedBlocks;
        // Blocks 0 and 2 get one Fylgia each. Block 1 is skipped for the gap, and the end block
        // has no enemies.
        Assert.Equal(new[] { 1, 0, 1, 0 }, blocks.Select(b => b.others.Count));
        // With the hero in block 2, block 0 is hidden, and the Fylgia kept in its others list is
        // hidden with it.
        PartyManager.GetCurrentChar().transform.position = new Vector3(2 * 1280 + 100, 200, 0);
        Host.Run(0.1f);
        Assert.False(blocks[0].others[0].activeSelf);
        Assert.True(blocks[2].others[0].activeSelf);
    }
}
