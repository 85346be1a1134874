using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class EnemyTests : StandIn
{
    /// <summary>
    /// An enemy prefab of the kind (Level.Foe: 30 health, attack 10) that sees the hero within 8
    /// tiles, chases within 5 and attacks within 1.3, lies dead 0.5 s and drops 5 gold; with a
    /// melee hitbox in front and a ranged child shooting 5 tiles, wired as each kind expects.
    /// </summary>
    static Enemy Foe(Type kind)
    {
        // Level.Foe is generic, so it is closed over the runtime type by reflection and given the
        // type's name as the prefab name.
        Enemy foe = (Enemy)typeof(Level).GetMethod("Foe").MakeGenericMethod(kind).Invoke(null, new object[] { kind.Name });
        foe.percept = new PlayerPercept { awareRange = 8, aggroRange = 5, attackRange = 1.3f };
        foe.deathDuration = 0.5f;
        // Equal minimum and maximum fix every drop at 5 gold.
        foe.loot = new DropItem { gold = Level.Box<Pickup>(Host.Prefab("Gold"), 16, 16, true), minGoldDrop = 5, maxGoldDrop = 5 };
        Level.Mover(foe.loot.gold.move);
        foe.loot.gold.text = Host.Prefab("Text").AddComponent<Text>().gameObject.AddComponent<PickUpText>();
        // The melee hitbox is 80 by 40, 48 ahead of the enemy.
        EnemyMelee melee = Level.Box<EnemyMelee>(Child("Melee", foe), 80, 40, true);
        melee.transform.localPosition = new Vector3(48, 0, 0);
        EnemyRanged ranged = Ranged<EnemyProjectile>(foe);
        // The bear's two attacks share one hitbox.
        if (foe is FrostBear bear) bear.swipe = bear.upper = melee;
        // The wraith's projectile is swapped for a 40 by 100 wind.
        if (foe is IceWraith) ranged.projectile = Level.Box<IcyWind>(Host.Prefab("Wind"), 40, 100, true);
        if (foe is GiantArcher)
        {
            // Its two attacks are private serialized fields.
            kind.GetField("highAttack", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(foe, Ranged<HighShot>(foe));
            kind.GetField("lowAttack", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(foe, Ranged<LowShot>(foe));
        }
        if (foe is IceMimic mimic)
        {
            mimic.projectile = Shot<IceMimicProjectile>();
            // The ice mimic has a single firing position, 32 above itself.
            mimic.positions = new[] { new Vector3(0, 32, 0) };
        }
        return foe;
    }

    static T Foe<T>() where T : Enemy { return (T)Foe(typeof(T)); }

    static GameObject Child(string name, Component parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>
    /// The ranged child sits 32 ahead with a range of 5 and shoots a prefab named after S.
    /// </summary>
    static EnemyRanged Ranged<S>(Enemy foe) where S : EnemyProjectile
    {
        EnemyRanged ranged = Child("Ranged", foe).AddComponent<EnemyRanged>();
        ranged.transform.localPosition = new Vector3(32, 0, 0);
        ranged.range = 5;
        ranged.projectile = Shot<S>();
        return ranged;
    }

    /// <summary>
    /// A 20 by 10 box on a prefab named after the component type.
    /// </summary>
    static S Shot<S>() where S : Component { return Level.Box<S>(Host.Prefab(typeof(S).Name), 20, 10, true); }

    /// <summary>
    /// Returns the first live object of the type; after Load, that is the placed copy, not the
    /// prefab the test built.
    /// </summary>
    static T Live<T>() where T : Object { return Object.FindObjectOfType<T>(); }

    [Fact]
    public void SnakeSeesChasesAndBitesTheHeroThenFallsToHisBlowCountedWithItsLoot()
    {
        Snake snake = Foe<Snake>();
        // A crush weakness of 1.5 turns the hero's 20 crush blow into 30, the snake's full health,
        // so one hit kills it.
        snake.weaknesses.crush = 1.5f;
        Load("Level1", () => Level.Build(snake));
        int kills = GameStatsManager.GetEnemiesKilled();
        // The placed snake replaces the prefab reference.
        snake = Live<Snake>();
        Animator anim = snake.GetComponent<Animator>();
        CharacterClass hero = PartyManager.GetCurrentChar();
        // A reduction of 4 makes each 10 attack cost 6: 120 becomes 114.
        hero.baseDR = 4;
        // 2.2 s is enough to see, chase and come within biting range.
        Host.Run(2.2f);
        Assert.Equal("SnakeAttack", Host.Playing(anim));
        Assert.Equal(-1, snake.move.Direction);
        Assert.InRange(snake.transform.position.x - hero.transform.position.x, 70, 84);
        Assert.Equal(120, hero.health);

        // The bite's clip: hitbox on, off, end; the Dwarf (20 crush) is knocked away.
        snake.EnableCollider();
        Host.Run(0.05f);
        snake.DisableCollider();
        snake.EndAttack();
        Assert.Equal(114, hero.health);
        Host.Run(0.2f);
        Assert.True(hero.transform.position.x < 150);

        Host.Run(1.2f);
        Assert.InRange(snake.transform.position.x - hero.transform.position.x, 70, 84);
        Tap("Attack");
        ((MeleeAttack)hero.attack).EnableCollider();
        Host.Run(0.05f);
        Assert.Equal("SnakeDeath", Host.Playing(anim));
        // The kill is counted as soon as the snake dies.
        Assert.Equal(kills + 1, GameStatsManager.GetEnemiesKilled());
        float x = snake.transform.position.x;
        // The body lasts 0.5 s, so after 0.6 s it is gone and its coin lies at its x.
        Host.Run(0.6f);
        Assert.True(snake == null);
        Pickup coin = Live<Pickup>();
        Assert.Equal(5, coin.valueGold);
        Assert.Equal(x, coin.transform.position.x);
    }

    [Fact]
    public void ASnakeChasingTheHeroIntoAWallWaitsThenRetreatsForTwoSecondsAndChasesAgain()
    {
        Snake snake = Foe<Snake>();
        // A chase range of 16 lets it chase from far away.
        snake.percept.aggroRange = 16;
        Level.Parts level = Load("Level1", () => Level.Build(snake));
        // The wall tile is placed between the snake and the hero.
        level.Tiles.PlaceTile(5, 2, 0);
        snake = Live<Snake>();
        // A wall (x 288 to 352) stands between it and the hero: it stops short of it and waits a second.
        Host.Run(1.2f);
        float wall = snake.transform.position.x;
        Assert.InRange(wall, 390, 400);
        Assert.Equal(-1, snake.move.Direction);
        // Then it turns back and walks away from the wall for two seconds...
        Host.Run(1.5f);
        Assert.Equal(1, snake.move.Direction);
        Assert.True(snake.transform.position.x > wall + 300);
        // ...and turns round to chase the hero again.
        Host.Run(1);
        float far = snake.transform.position.x;
        Host.Run(0.5f);
        Assert.Equal(-1, snake.move.Direction);
        Assert.True(snake.transform.position.x < far - 100);
    }

    public static TheoryData<Type> Kinds = new TheoryData<Type> { typeof(Goblin), typeof(Wolf), typeof(FrostWolf),
        typeof(Snake), typeof(Yeti), typeof(FrostBear), typeof(Giant), typeof(GiantArcher), typeof(IceMimic),
        typeof(IceWraith), typeof(Mimic), typeof(RavenEnemy) };

    [Theory, MemberData(nameof(Kinds))]
    public void EveryKindActsNearTheHeroThenDiesCountedAndDropsItsLoot(Type kind)
    {
        // The kind is only known at run time, so the placed enemy is found with
        // FindObjectsOfType(kind).
        Load("Level1", () => Level.Build(Foe(kind)));
        int kills = GameStatsManager.GetEnemiesKilled();
        Enemy foe = (Enemy)Object.FindObjectsOfType(kind)[0];
        Host.Run(3);
        // Damage returns the amount dealt; a neutral 1000 is not scaled.
        Assert.Equal(1000f, foe.Damage(1000, DamageType.Neutral, 0));
        Host.Run(0.6f);
        // The ice mimic and the wraith drop their loot when their death clip ends.
        kind.GetMethod("EndDeath")?.Invoke(foe, null);
        Host.Step();
        Assert.Equal(kills + 1, GameStatsManager.GetEnemiesKilled());
        Assert.Equal(5, Live<Pickup>().valueGold);
        // The enemy is either destroyed or left with its collider off.
        Assert.True(foe == null || !foe.GetComponent<Collider2D>().enabled);
    }

    [Fact]
    public void HitsAreScaledByWeaknessIgnoredWhileInvincibleAndKnockTheWraithAwayFromTheBlow()
    {
        IceWraith wraith = Foe<IceWraith>();
        wraith.maxHealth = 100;
        // Slash halves a hit and pierce triples it.
        wraith.weaknesses = new Weaknesses { slash = 0.5f, crush = 2, pierce = 3 };
        Level.Parts level = Load("Level1", () => Level.Build());
        wraith = (IceWraith)level.Tiles.Place(10, 4, wraith, -1);
        Host.Run(0.5f);
        float x = wraith.transform.position.x;
        // 20 slash x 0.5 = 10; the blow comes from 50 to the right, so the wraith is pushed left.
        Assert.Equal(10f, wraith.Damage(20, DamageType.Slash, x + 50));
        // A second hit at once deals nothing, because the wraith is invincible right after being
        // hit.
        Assert.Equal(0f, wraith.Damage(20, DamageType.Pierce, x + 50));
        Host.Run(0.1f);
        Assert.True(wraith.transform.position.x < x - 20);
        Host.Run(0.15f);
        // 0.25 s after the first hit, the window has passed: a neutral 20 lands whole.
        Assert.Equal(20f, wraith.Damage(20, DamageType.Neutral, 0));
        Host.Run(0.25f);
        // 20 pierce x 3 = 60.
        Assert.Equal(60f, wraith.Damage(20, DamageType.Pierce, 0));
    }

    [Fact]
    public void ShotsFlyTheWayTheirOwnerFacesAndHurtTheHeroLessReductionWithinTheirRange()
    {
        Yeti yeti = Foe<Yeti>();
        // A chase range of 0 keeps the yeti in place, so it only throws.
        yeti.percept.aggroRange = 0;
        IceWraith wraith = Foe<IceWraith>();
        // The wraith's reach is set on its prefab, which is placed later in the test.
        wraith.GetComponentInChildren<EnemyRanged>().range = 8;
        Level.Parts level = Load("Level1", () => Level.Build(yeti));
        yeti = Live<Yeti>();
        CharacterClass hero = PartyManager.GetCurrentChar();
        hero.baseDR = 4;
        Host.Run(0.5f);
        Assert.Equal("Throw", Host.Playing(yeti.GetComponent<Animator>()));
        yeti.Fire();
        EnemyProjectile shot = Live<EnemyProjectile>();
        // The shot starts 32 to the yeti's left: the ranged child's offset, mirrored because the
        // yeti faces left.
        Assert.Equal(yeti.transform.position.x - 32, shot.transform.position.x);
        Host.Run(0.5f);
        Assert.True(shot == null);
        // 10 - 4 = 6, so 120 becomes 114.
        Assert.Equal(114, hero.health);

        // Thrown again once the cooldown is over, at 2 tiles it vanishes before the hero.
        yeti.EndAttack();
        // With range cut to 2, the next shot is gone after 0.3 s without touching the hero.
        yeti.GetComponentInChildren<EnemyRanged>().range = 2;
        Host.Run(2);
        yeti.Fire();
        shot = Live<EnemyProjectile>();
        Host.Run(0.3f);
        Assert.True(shot == null);
        Assert.Equal(114, hero.health);

        // The wraith, level with him and out of reach, blows its wind at him and does not lunge
        // with it: the wind weakens his blows.
        wraith = (IceWraith)level.Tiles.Place(6, 3, wraith, -1);
        Host.Run(0.2f);
        Assert.Equal("Wind", Host.Playing(wraith.GetComponent<Animator>()));
        wraith.Fire();
        Host.Run(1);
        // Another 6 is taken, from 114 to 108.
        Assert.Equal(108, hero.health);
        // The wind has lowered the hero's blow to 16.
        Assert.Equal(16, hero.damageValue);
    }

    [Fact]
    public void MimicSleepsTillTouchedAndTheIceMimicWakesNearThenShootsFromAbove()
    {
        Level.Parts level = Load("Level1", () => Level.Build(Foe<Mimic>(), Foe<IceMimic>()));
        Mimic mimic = Live<Mimic>();
        IceMimic ice = Live<IceMimic>();
        CharacterClass hero = PartyManager.GetCurrentChar();
        Host.Run(0.5f);
        // The mimic sits at 448; the ice mimic plays no clip while asleep.
        Assert.Equal(448f, mimic.transform.position.x);
        Assert.Null(Host.Playing(ice.GetComponent<Animator>()));

        // A reduction above the attack keeps all harm off; the touch wakes the mimic anyway.
        hero.baseDR = 15;
        // The hero is placed at 420, touching the mimic.
        hero.transform.position = new Vector3(420, 136, 0);
        Host.Run(0.05f);
        Assert.Equal("Spotted", Host.Playing(mimic.GetComponent<Animator>()));
        // A reduction of 15 against an attack of 10 leaves health and position unchanged.
        Assert.Equal(120, hero.health);
        Assert.Equal(420f, hero.transform.position.x);
        hero.baseDR = 4;
        Host.Run(0.05f);
        // With the reduction back at 4, the touch costs 6 and knocks him below x 410.
        Assert.Equal(114, hero.health);
        Assert.True(hero.transform.position.x < 410);
        // StartAttack stands for the clip event; 0.2 s later the mimic has moved below x 440.
        mimic.StartAttack();
        Host.Run(0.2f);
        Assert.Equal("Attack", Host.Playing(mimic.GetComponent<Animator>()));
        Assert.True(mimic.transform.position.x < 440);
        // 30 neutral damage, its full health, kills it.
        mimic.Damage(30, DamageType.Neutral, 0);

        // At 640 the hero is near enough to wake the ice mimic.
        hero.transform.position = new Vector3(640, 136, 0);
        Host.Run(0.05f);
        Assert.Equal("Suprised", Host.Playing(ice.GetComponent<Animator>()));
        // EndWake stands for the wake clip's end.
        ice.EndWake();
        Host.Run(1);
        Assert.Equal("Attack", Host.Playing(ice.GetComponent<Animator>()));
        Assert.True(ice.transform.position.x - hero.transform.position.x > 300);
        int health = hero.health;
        // The shot fired from position 0 costs the usual 6 within 3 s.
        ice.Shoot(0);
        Host.Run(3);
        Assert.Equal(health - 6, hero.health);
    }

    [Fact]
    public void AFylgiaRidesItsHostRisesWhenItDiesPossessesTheHeroAndTakesNoHarm()
    {
        Fylgia ghost = Foe<Fylgia>();
        // Colliders and sprites are turned off on the prefab, so both copies start that way.
        ghost.GetComponent<Collider2D>().enabled = ghost.GetComponent<SpriteRenderer>().enabled = false;
        Load("Level1", () => Level.Build(Foe<Enemy>()));
        Enemy host = Live<Enemy>();
        Fylgia brief = Object.Instantiate(ghost);
        // The brief copy lives 0.1 s once its timer runs.
        brief.lifeDuration = 0.1f;
        brief.SetEnemy(host);
        ghost = Object.Instantiate(ghost);
        ghost.SetEnemy(host);
        CharacterClass hero = PartyManager.GetCurrentChar();
        Host.Run(0.5f);
        // Riding the host, the ghost sits 64 x 0.66 above it.
        Assert.Equal(host.transform.position + new Vector3(0, 64 * 0.66f, 0), ghost.transform.position);
        int kills = GameStatsManager.GetEnemiesKilled();

        // Told while the host dies, it stops listening to it.
        host.Damage(30, DamageType.Neutral, 0);
        Assert.Equal("spawn", Host.Playing(ghost.GetComponent<Animator>()));
        Assert.Equal(kills + 1, GameStatsManager.GetEnemiesKilled());
        Host.Run(1.6f);
        // The brief one ends by its lifetime, counted once though its death clip is still running.
        Assert.Equal(("Death", kills + 2), (Host.Playing(brief.GetComponent<Animator>()), GameStatsManager.GetEnemiesKilled()));
        // The possession takes 10, from 120 to 110, and lowers his blow to 16.
        Assert.Equal(110, hero.health);
        Assert.Equal(16, hero.damageValue);
        Assert.Equal("Possess", Host.Playing(ghost.GetComponent<Animator>()));
        // The possessing ghost takes no damage.
        Assert.Equal(0f, ghost.Damage(50, DamageType.Slash, 0));
    }

    [Fact]
    public void BarrelsBreakAndRavensFallAtTheFirstHitDroppingLootAndSpawnersPlaceRavens()
    {
        Barrel barrel = Level.Box<Barrel>(Host.Prefab("Barrel"), 64, 64, true);
        barrel.gameObject.AddComponent<Animator>();
        barrel.goblin = Foe<Goblin>();
        // A chance of 1 makes the barrel always release its goblin.
        barrel.goblinChance = 1;
        // The barrel and the bird share the goblin's loot of 5 gold.
        barrel.loot = barrel.goblin.loot;
        StaticRaven bird = Level.Box<StaticRaven>(Host.Prefab("StaticRaven"), 32, 32, true);
        bird.gameObject.AddComponent<Animator>();
        Level.Mover(bird.move);
        bird.drop = barrel.loot;
        Level.Parts level = Load("Level1", () => Level.Build());
        RavenSpawner spawner = TitleScene.Make<RavenSpawner>("Spawner");
        spawner.transform.position = new Vector3(640, 320, 0);
        spawner.prefab = bird.gameObject;
        // Two offsets and a chance of 1 place two birds, at 640 and 640 + 64 = 704.
        spawner.offsets = new[] { Vector3.zero, new Vector3(64, 0, 0) };
        spawner.chance = 1;
        RavenSpawner flock = TitleScene.Make<RavenSpawner>("Flock");
        flock.prefab = Host.Prefab("Raven").AddComponent<raven>().gameObject;
        // Twenty ravens are offered at zero offsets with the default chance; the test requires at
        // least one and not all of them to appear.
        flock.offsets = new Vector3[20];
        barrel = (Barrel)level.Tiles.Place(10, 2, barrel, 0);
        Host.Run(0.05f);
        StaticRaven[] birds = Object.FindObjectsOfType<StaticRaven>();
        Assert.Equal(new[] { 640f, 704f }, birds.Select(b => b.transform.position.x).OrderBy(x => x));
        Assert.InRange(Object.FindObjectsOfType<raven>().Length, 1, 19);

        // The first hit reports 0 dealt.
        Assert.Equal(0f, birds[0].Damage(10, DamageType.Pierce, 0));
        birds[0].Damage(10, DamageType.Pierce, 0);
        Assert.Equal("Death", Host.Playing(birds[0].GetComponent<Animator>()));
        Host.Run(1.5f);
        // Within 1.5 s the bird falls to y 112 and drops one pickup; 0.6 s later it is gone.
        Assert.Equal(112f, birds[0].transform.position.y, 0);
        Assert.Single(Object.FindObjectsOfType<Pickup>());
        Host.Run(0.6f);
        Assert.True(birds[0] == null);

        // The barrel takes the full 7 slash, breaks, turns off its collider and drops a second
        // pickup.
        Assert.Equal(7f, barrel.Damage(7, DamageType.Slash, 0));
        Assert.Equal("barrelbreak", Host.Playing(barrel.GetComponent<Animator>()));
        Assert.False(barrel.GetComponent<Collider2D>().enabled);
        Assert.Equal(2, Object.FindObjectsOfType<Pickup>().Length);
        // The goblin appears at the barrel's spot with z -1.
        Assert.Equal(new Vector3(672, 96, -1), Live<Goblin>().transform.position);
    }

    [Fact]
    public void AWandererTurnsAtAWallAndAnEdgeWithoutFalling()
    {
        Wolf wolf = Foe<Wolf>();
        // An empty percept leaves every range at its default.
        wolf.percept = new PlayerPercept();
        wolf.speed = 0.5f;
        // The wolf walks slowly, so it turns near the wall and the edge instead of overshooting.
        wolf.repeat = 10;
        Level.Parts level = Load("Level1", () => Level.Build());
        // A floor of four tiles at x 20 to 23 in row 4, with a wall tile at x 23 in row 5.
        for (int x = 20; x < 24; x++) level.Tiles.PlaceTile(x, 4, 0);
        level.Tiles.PlaceTile(23, 5, 0);
        // The wolf starts on tile 21 of row 5, on the floor between the edge and the wall.
        wolf = (Wolf)level.Tiles.Place(21, 5, wolf, -1);
        float least = 9999, most = 0;
        // Over 150 frames the loop records the least and most x the wolf reaches.
        for (int i = 0; i < 150; i++)
        {
            Host.Step();
            least = Mathf.Min(least, wolf.transform.position.x);
            most = Mathf.Max(most, wolf.transform.position.x);
        }
        // It turns with its front 16 past the edge (1248) and short of the wall (1440).
        Assert.InRange(least, 1290, 1300);
        Assert.InRange(most, 1385, 1395);
        // Its height never changes, so it never fell.
        Assert.Equal(320f, wolf.transform.position.y);
    }
}
