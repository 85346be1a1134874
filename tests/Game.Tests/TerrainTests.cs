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
        level.Tiles.Place(3, 2, spikes, 0);
        level.Tiles.Place(7, 2, spikes, 0);
        Host.Run(0.5f);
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
        Assert.Equal(128f, anim.transform.position.y, 1);
        Host.Run(0.7f);
        Assert.True(anim == null);
    }

    [Fact]
    public void IceKeepsTheHeroSlidingAndThinIceBreaksUnderHim()
    {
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

        // One long sheet: on a row of ice tiles, leaving one tile ends the slide on the next.
        IceTile ice = Level.Box<IceTile>(Host.Prefab("Ice"), 640, 64, true);
        ice.gameObject.layer = Level.Terrain;
        level.Tiles.Place(9, 1, ice, 0);
        Host.SetAxis("Horizontal", 1);
        Host.Run(0.5f);
        Host.SetAxis("Horizontal", 0);
        Host.Run(0.2f);
        Assert.True(hero.Speed.x > 2);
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
        Assert.True(hero.transform.position.x < 300);
        Host.Run(1.5f);
        Assert.True(drift == null);
        float x = hero.transform.position.x;
        Host.Run(0.5f);
        Assert.InRange(hero.transform.position.x - x, 160, 165);
    }

    [Fact]
    public void CheckpointShowsOnTeleportLevelsAndAnimatesAsTheHeroNears()
    {
        Level.Parts level = Load("Level1", () => Level.Build());
        Checkpoint prefab = Thing<Checkpoint>("Checkpoint");
        prefab.checkpointText = Host.Prefab("Text").AddComponent<Text>().gameObject.AddComponent<TextDisplay>();
        Checkpoint hidden = (Checkpoint)level.Tiles.Place(12, 2, prefab, 0);
        Host.Step();
        GameStatsManager.SetLevelProgress(1);
        Checkpoint shown = (Checkpoint)level.Tiles.Place(12, 2, prefab, 0);
        Host.Step();
        Assert.False(hidden.GetComponent<SpriteRenderer>().enabled);
        Assert.True(shown.GetComponent<SpriteRenderer>().enabled);
        Assert.Equal(0, shown.GetComponent<Animator>().speed);
        PartyManager.GetCurrentChar().transform.position = new Vector3(600, 136, 0);
        Host.Step();
        Assert.Equal(1, shown.GetComponent<Animator>().speed);
        shown.animationComplete();
        Assert.Equal(new Vector3(768 + 160, 128 - 328, -5), Object.FindObjectOfType<TextDisplay>().transform.position);
    }
}
