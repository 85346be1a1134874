/*
 * Places terrain pieces into a built level and runs time to check how the hero and enemies meet
 * them: spikes, a falling icicle, thin ice, sliding ice, a collapsing snow drift and a checkpoint.
 * Tile positions come in 64-unit cells, so column 12 sits at x 768.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TerrainTests : StandIn
{
    /// <summary>A prefab off the terrain layer: a trigger box 64 high with an Animator.</summary>
    static T Thing<T>(string name, float width = 64) where T : Component
    {
        GameObject prefab = Host.Prefab(name);
        prefab.AddComponent<Animator>();
        return Level.Box<T>(prefab, width, 64, true);
    }

    [Fact]
    public void SpikesHurtAndKnockBackTheHeroOnceAndKillAnEnemy()
    {
        Enemy foe = Level.Foe<Enemy>("Goblin");
        foe.maxHealth = 10;
        Level.Parts level = Load("Level1", () => Level.Build(foe));
        CharacterClass hero = PartyManager.GetCurrentChar();
        Host.Run(0.5f);
        Hazard spikes = Thing<Hazard>("Spikes");
        // There are two spikes, at columns 3 and 7, yet the hero is expected to be hurt only once.
        level.Tiles.Place(3, 2, spikes, 0);
        level.Tiles.Place(7, 2, spikes, 0);
        Host.Run(0.5f);
        // The hero ends at health 110 after both spikes and below x 160 after the knockback; the
        // foe with 10 health is destroyed.
        Assert.Equal(110, hero.health);
        Assert.True(hero.transform.position.x < 160);
        Assert.True(Object.FindObjectOfType<Enemy>() == null);
    }

    [Fact]
    public void IcicleWakesAsTheHeroNearsThenFallsOnHimAndShatters()
    {
        Level.Parts level = Load("Level1", () => Level.Build());
        CharacterClass hero = PartyManager.GetCurrentChar();
        icicle ice = Thing<icicle>("Icicle");
        Level.Mover(ice.move);
        // Column 10 puts the icicle at x 640; the hero at x 600 wakes it, and at 630 he is under
        // it.
        Animator anim = ((icicle)level.Tiles.Place(10, 6, ice, 0)).GetComponent<Animator>();
        Host.Run(0.5f);
        Assert.Equal("Sleep", Host.Playing(anim));
        hero.transform.position = new Vector3(600, 136, 0);
        Host.Run(0.05f);
        Assert.Equal("Threaten", Host.Playing(anim));
        hero.transform.position = new Vector3(630, 136, 0);
        Host.Run(0.5f);
        Assert.Equal(110, hero.health);
        Assert.Equal("Die", Host.Playing(anim));
        // The icicle stops at y 128, row 2, and is destroyed within another 0.7 s.
        Assert.Equal(128f, anim.transform.position.y, 1);
        Host.Run(0.7f);
        Assert.True(anim == null);
    }

    [Fact]
    public void IceKeepsTheHeroSlidingAndThinIceBreaksUnderHim()
    {
        // The thin ice tile sits at column 3, row 3, and breaks within 0.8 s, leaving the hero at
        // y 136.
        ThinIce thin = Level.TilePrefab<ThinIce>("ThinIce", true);
        thin.sprites = new[] { new Sprite(), new Sprite() };
        Level.Parts level = Load("Level1", () =>
        {
            Level.Parts parts = Level.Build();
            thin = (ThinIce)parts.Tiles.Place(3, 3, thin, 0);
            return parts;
        });
        CharacterClass hero = PartyManager.GetCurrentChar();
        Host.Run(0.8f);
        Assert.True(thin == null);
        Assert.Equal(136f, hero.transform.position.y, 1);

        // A row of ice tiles: the hero keeps sliding from one to the next, then stops on ground.
        IceTile ice = Level.TilePrefab<IceTile>("Ice", true);
        ice.slipperiness = 0.95f;
        // Ice covers columns 4 to 6, x 256 to 384 at 64 per column.
        for (int x = 4; x < 7; x++) level.Tiles.Place(x, 1, ice, 0);
        Host.SetAxis("Horizontal", 1);
        Host.Run(0.5f);
        Host.SetAxis("Horizontal", 0);
        Host.Run(0.25f);
        // A quarter second after release the hero is past x 400 and still above speed 3; a quarter
        // second later he has stopped past x 436.
        Assert.True(hero.transform.position.x > 400 && hero.Speed.x > 3);
        Host.Run(0.25f);
        Assert.True(hero.transform.position.x > 436 && hero.Speed.x == 0);
    }

    [Fact]
    public void SnowDriftHoldsTheHeroUntilItCollapsesUnderHisSteps()
    {
        Level.Parts level = Load("Level1", () => Level.Build());
        CharacterClass hero = PartyManager.GetCurrentChar();
        SnowDrift drift = Thing<SnowDrift>("Drift", 256);
        drift.sprites = new[] { new Sprite(), new Sprite() };
        drift = (SnowDrift)level.Tiles.Place(6, 2, drift, 0);
        Host.Run(0.5f);
        Host.SetAxis("Horizontal", 1);
        Host.Run(1);
        // The drift is 256 wide at column 6 and keeps the hero short of x 300 through a second of
        // walking.
        Assert.True(hero.transform.position.x < 300);
        Host.Run(1.5f);
        Assert.True(drift == null);
        float x = hero.transform.position.x;
        Host.Run(0.5f);
        // Free of the drift, the hero covers 160 to 165 units in 0.5 s.
        Assert.InRange(hero.transform.position.x - x, 160, 165);
    }

    [Fact]
    public void CheckpointShowsOnTeleportLevelsAndAnimatesAsTheHeroNears()
    {
        Level.Parts level = Load("Level1", () => Level.Build());
        Checkpoint prefab = Thing<Checkpoint>("Checkpoint");
        prefab.checkpointText = Host.Prefab("Text").AddComponent<Text>().gameObject.AddComponent<TextDisplay>();
        // A checkpoint placed before level progress 1 stays hidden; one placed after it shows.
        Checkpoint hidden = (Checkpoint)level.Tiles.Place(12, 2, prefab, 0);
        Host.Step();
        GameStatsManager.SetLevelProgress(1);
        Checkpoint shown = (Checkpoint)level.Tiles.Place(12, 2, prefab, 0);
        Host.Step();
        Assert.False(hidden.GetComponent<SpriteRenderer>().enabled);
        Assert.True(shown.GetComponent<SpriteRenderer>().enabled);
        // Animator speed stays 0 until the hero comes near; with the hero at x 600 it runs at 1.
        Assert.Equal(0, shown.GetComponent<Animator>().speed);
        PartyManager.GetCurrentChar().transform.position = new Vector3(600, 136, 0);
        Host.Step();
        Assert.Equal(1, shown.GetComponent<Animator>().speed);
        shown.animationComplete();
        // 768 + 160 and 128 - 328 offset the text from the checkpoint's cell at column 12, row 2.
        Assert.Equal(new Vector3(768 + 160, 128 - 328, -5), Object.FindObjectOfType<TextDisplay>().transform.position);
    }
}
