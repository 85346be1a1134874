using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TitleScene;

public class BossTests : StandIn
{
    /// <summary>
    /// Two distinct named clips, so Assert.Same on the sound manager's clip shows which track the
    /// handler chose: Calm outside the fight and Fight during it.
    /// </summary>
    static readonly AudioClip Calm = new AudioClip { name = "Calm" }, Fight = new AudioClip { name = "Fight" };
    /// <summary>
    /// Overwritten by every Arena call; AfterTheFight reads its camera target.
    /// </summary>
    static Level.Parts level;
    /// <summary>
    /// The arena's end object from the latest Arena call; AfterTheFight expects it destroyed once
    /// the boss is gone, which Unity's overloaded == reports as null.
    /// </summary>
    static GameObject gate;

    /// <summary>
    /// Reads the clip on the current SoundManager's AudioSource.
    /// </summary>
    static AudioClip Music() { return SoundManager.current.GetComponent<AudioSource>().clip; }
    static CharacterClass Hero() { return PartyManager.GetCurrentChar(); }

    /// <summary>The flat level with an arena trigger at x 960 (the hero is walked to 1100), its gate and hidden boss bar.</summary>
    static H Arena<H>() where H : MonoBehaviour
    {
        // A fresh flat level each time; Arena keeps its parts in the static level field.
        level = Level.Build();
        // The trigger's box is 64 wide and 200 tall.
        H handler = Level.Box<H>(new GameObject("Arena"), 64, 200, true);
        handler.transform.position = new Vector3(960, 200, 0);
        // The Health slider is the bar's only Slider, so GetComponentInChildren<Slider> in the
        // tests finds it.
        BossBar bar = Make<BossBar>("BossBar");
        Make<Slider>("Health", bar.transform);
        // The bar starts inactive, so only the handler can make it visible.
        bar.gameObject.SetActive(false);
        // Fields are set by name so one builder serves both handler types; GiantHandler calls its
        // bar field bossBar while JormungandrHandler calls it bar. The gate is stored in the
        // static field in the same step. A field renamed or made non-public makes GetField return
        // null, and SetValue then throws.
        foreach (var (field, value) in new (string, object)[] { ("startPos", 1100f), ("calmBGM", Calm), ("fightBGM", Fight),
            ("end", gate = new GameObject("Gate")), (typeof(H) == typeof(GiantHandler) ? "bossBar" : "bar", bar) })
            typeof(H).GetField(field).SetValue(handler, value);
        return handler;
    }

    /// <summary>
    /// A named child of the boss with a square box of the given size; SetParent with false keeps
    /// its local position at zero, so the part sits on the boss.
    /// </summary>
    static T Part<T>(string name, Transform boss, float size) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(boss, false);
        return Level.Box<T>(go, size, size, true);
    }

    static GiantBoss Giant()
    {
        GiantHandler handler = Arena<GiantHandler>();
        // The giant's own box is 32 wide and 192 tall.
        GiantBoss giant = Level.Box<GiantBoss>(new GameObject("Giant"), 32, 192, false);
        handler.giantBoss = giant;
        giant.gameObject.AddComponent<Animator>();
        // The giant starts at 1220, right of the hero's stop at 1100, so it faces left toward him.
        giant.transform.position = new Vector3(1220, 192, 0);
        Level.Mover(giant.phase1Move);
        Level.Mover(giant.phase2Move);
        (giant.maxHealth, giant.attackPhase1, giant.attackPhase2, giant.weaknesses.crush) = (100, 10, 20, 1.5f);
        // A reach of 3 covers the roughly 120 between the giant at 1220 and the hero at 1100 or
        // beyond, so the first fight frame chooses the club.
        giant.percept.attackRange = 3;
        // The body is the part the hero's first blow lands on.
        Part<GiantPart>("Body", giant.transform, 128);
        // The club hitbox is 100 square, placed ahead and below, and inactive until the test's
        // SetPart(0) makes it strike.
        GiantAttackPart club = Part<GiantAttackPart>("Club", giant.transform, 100);
        club.transform.localPosition = new Vector3(-100, -40, 0);
        club.gameObject.SetActive(false);
        giant.attackParts = new[] { club.gameObject };
        // Both projectile fields hold the same club prefab; FireClub throws it in phase three.
        giant.projectile = giant.clubProj = Level.Box<BossProjectile>(Host.Prefab("Club"), 30, 30, true);
        // The damage popup prefab; the test reads its text and splat sprite after a hit.
        DamageDisplay shown = giant.damageDisplay = Host.Prefab("DamageText").AddComponent<DamageDisplay>();
        shown.splatComponent = Make<Image>("Splat", shown.transform);
        shown.iconComponent = Make<Image>("Icon", shown.transform);
        shown.textComponent = Make<Text>("Amount", shown.transform);
        // Named Strong so the test can tell that a hit on a weakness showed this splat.
        shown.strongSplat = new Sprite { name = "Strong" };
        return giant;
    }

    /// <summary>The serpent: its first phase spits twice or burrows twice, below half health it rushes or lunges, faster, redder and harder.</summary>
    static Jormungandr Serpent(bool burrows)
    {
        // The serpent uses the same arena as the giant but with JormungandrHandler's field names.
        JormungandrHandler handler = Arena<JormungandrHandler>();
        Jormungandr serpent = handler.jormungandr = Make<Jormungandr>("Jormungandr");
        serpent.gameObject.AddComponent<Animator>();
        serpent.gameObject.AddComponent<SpriteRenderer>();
        // The serpent starts at 1600, the spot the third burrow returns to.
        serpent.transform.position = new Vector3(1600, 200, 0);
        serpent.maxHealth = 100;
        GameObject[] parts = new GameObject[4];
        // Four 200-square parts, all inactive, become the burrow, rush, lunge and idle hitboxes.
        for (int i = 0; i < 4; i++) (parts[i] = Part<JormungandrPart>("Part" + i, serpent.transform, 200).gameObject).SetActive(false);
        (serpent.burrow, serpent.rush, serpent.lunge, serpent.idle) = (new[] { parts[0] }, new[] { parts[1] }, new[] { parts[2] }, parts[3]);
        serpent.projectile = Level.Box<BossProjectile>(Host.Prefab("Spit"), 30, 30, true);
        // The burrows argument chooses whether phase one only spits or only burrows. Phase two
        // begins at 50 percent health.
        serpent.phases = new[] { new JormungandrPhase { spit = !burrows, burrow = burrows, shots = 2 },
            new JormungandrPhase { healthPercent = 50, color = Color.red, speed = 1.5f, attack = 20, rush = true, lunge = true } };
        // Equal minimum and maximum fix the gold drop at 50, the amount the serpent death test
        // expects.
        handler.loot.gold = Level.Box<Pickup>(Host.Prefab("Gold"), 20, 20, true);
        handler.loot.minGoldDrop = handler.loot.maxGoldDrop = 50;
        return serpent;
    }

    /// <summary>
    /// The loop stops on the first frame input is blocked, meaning the arena took control, or after
    /// 600 frames. The axis is then released, and 1.1 s pass before the test reads the intro clip.
    /// </summary>
    static void WalkIn()
    {
        Host.Run(0.5f);
        Host.SetAxis("Horizontal", 1);
        for (int i = 0; i < 600 && !InputManager.blocked; i++) Host.Step();
        Host.SetAxis("Horizontal", 0);
        Host.Run(1.1f);
    }

    /// <summary>
    /// The loop steps at most 120 frames waiting for any change in health, then asserts the exact
    /// loss. A missed strike fails the assertion instead of looping forever.
    /// </summary>
    static void HitsTheHero(int damage, System.Action strike)
    {
        int before = Hero().health;
        strike();
        for (int i = 0; i < 120 && Hero().health == before; i++) Host.Step();
        Assert.Equal(before - damage, Hero().health);
    }

    /// <summary>
    /// Must run right after the boss's death handling: input is still blocked then, and 1.1 s later
    /// control, the camera target and the calm music are back, and the gate is destroyed.
    /// </summary>
    static void AfterTheFight()
    {
        Assert.True(InputManager.blocked);
        Host.Run(1.1f);
        Assert.False(InputManager.blocked);
        Assert.Same(Hero().transform, level.Camera.target);
        Assert.True(gate == null);
        Assert.Same(Calm, Music());
    }

    [Fact]
    public void GiantIntroFightAndDeathHandTheCameraBack()
    {
        // Load comes from TitleScene and builds the level through the given builder. The Calm
        // check shows the arena sets its music before the fight.
        GiantBoss giant = Load("Level1", Giant);
        Assert.Same(Calm, Music());
        WalkIn();
        Assert.Equal("Intro", Host.Playing(giant.GetComponent<Animator>()));
        Assert.True(Hero().transform.position.x >= 1100);
        // The test calls EndOpeninging itself, as the giant's intro clip would at its end.
        giant.EndOpeninging();
        Assert.Same(Fight, Music());
        // One frame lets the giant choose its first move.
        Host.Step();
        // The hero is in reach: the giant stops to club, and the hero strikes its body first (crush is its weakness).
        Assert.Equal("ClubPhase1", Host.Playing(giant.GetComponent<Animator>()));
        Tap("Attack");
        ((MeleeAttack)Hero().attack).EnableCollider();
        Host.Run(0.05f);
        // 100 - 20 x 1.5 = 70.
        Assert.Equal(70, giant.health);
        Text shown = Object.FindObjectOfType<DamageDisplay>().textComponent;
        Assert.Equal(("30", "Strong"), (shown.text, shown.GetComponentInParent<DamageDisplay>().splatComponent.sprite.name));
        // The slider holds absolute health, 70, not a fraction.
        Assert.Equal(70, Object.FindObjectOfType<BossBar>().GetComponentInChildren<Slider>().value);
        // Phase one's attack of 10 lands through the club hitbox.
        HitsTheHero(10, () => giant.SetPart(0));

        Host.Run(0.5f);
        // The remaining 70 neutral damage takes the giant to 0.
        giant.Damage(70, DamageType.Neutral, 0);
        Assert.Equal("Death", Host.Playing(giant.GetComponent<Animator>()));
        // EndDeath stands for the death clip's last frame; one more frame lets the destruction
        // take effect.
        giant.EndDeath();
        Host.Step();
        Assert.True(giant == null);
        Assert.Null(Object.FindObjectOfType<BossBar>());
        AfterTheFight();
    }

    [Fact]
    public void TheGiantTurnsAtTheArenaEdgeAndLandingBelowHalfHealthStartsPhaseThree()
    {
        GiantBoss giant = Load("Level1", Giant);
        // Calling Enter directly starts the fight without walking the hero through the trigger.
        Object.FindObjectOfType<GiantHandler>().Enter();
        Host.Run(1.1f);
        giant.EndOpeninging();
        // Moving the hero to 1500 puts him behind the giant and far from it.
        Hero().transform.position = new Vector3(1500, 136, 0);
        // 60 damage leaves 40 of 100, below half, which matters when the jump lands.
        giant.Damage(60, DamageType.Neutral, 0);
        Animator anim = giant.GetComponent<Animator>();
        // The loop steps at most 600 frames until the launch clip plays; by then the giant has
        // walked past x 710.
        for (int i = 0; i < 600 && Host.Playing(anim) != "LaunchPhase1"; i++) Host.Step();
        Assert.True(giant.transform.position.x < 960 - 250);
        // Launch, Jump and EndJump stand for the launch clip's events; 1.5 s covers the flight.
        giant.Launch();
        giant.Jump();
        Host.Run(1.5f);
        giant.EndJump();
        Assert.Equal(("TransitionPhase1", GiantBoss.Phase.Phase3, GiantBoss.State.Wait), (Host.Playing(anim), giant.phase, giant.state));
        giant.EndTransition();
        // Long out of reach, it throws at once, with the harder phase's attack.
        Host.Step();
        Assert.Equal("ThrowPhase3", Host.Playing(anim));
        // FireClub throws the club with the phase-three attack of 20.
        HitsTheHero(20, giant.FireClub);
    }

    [Fact]
    public void SerpentIntroSpitsAndDeathDropLootAndHandTheCameraBack()
    {
        // A lambda, because Serpent needs its burrows argument; false gives a phase one that only
        // spits.
        Jormungandr serpent = Load("Level1", () => Serpent(false));
        WalkIn();
        Assert.Equal("Opening", Host.Playing(serpent.GetComponent<Animator>()));
        serpent.EndOpening();
        Assert.Same(Fight, Music());
        Assert.False(InputManager.blocked);
        // Each EndAnimation stands for the end of the clip playing and moves the serpent's play
        // state along.
        serpent.EndAnimation();
        serpent.EndAnimation();
        Assert.Equal(Jormungandr.PlayState.Spit, serpent.playState);
        // The spit lands for phase one's attack.
        HitsTheHero(10, serpent.Fire);
        serpent.EndAnimation();
        Assert.Equal(Jormungandr.PlayState.Spit, serpent.playState);
        serpent.EndAnimation();
        // Spitting is its phase's only attack: its next choice is to spit again, not to wait for another.
        Thread pick = new Thread(serpent.EndAnimation) { IsBackground = true };
        pick.Start();
        Assert.True(pick.Join(2000));
        Assert.Equal(Jormungandr.PlayState.Spit, serpent.playState);
        serpent.EndAnimation();
        serpent.EndAnimation();

        // 100 damage empties its health in one blow.
        serpent.Damage(100, DamageType.Neutral, 0);
        Host.Step();
        // The bar has reached 0 after one frame.
        Assert.Equal(0, Object.FindObjectOfType<BossBar>().GetComponentInChildren<Slider>().value);
        // It dies when the clip playing ends.
        Assert.Equal("Idle", Host.Playing(serpent.GetComponent<Animator>()));
        serpent.EndAnimation();
        Assert.Equal("Death", Host.Playing(serpent.GetComponent<Animator>()));
        serpent.EndDeath();
        // The drop carries the 50 gold fixed by Serpent.
        Assert.Equal(50, Object.FindObjectOfType<Pickup>().valueGold);
        AfterTheFight();
    }

    [Fact]
    public void TheSerpentBurrowsUnderTheHeroAndBelowHalfHealthRushesFasterAndHarder()
    {
        // With burrows set, phase one only burrows.
        Jormungandr serpent = Load("Level1", () => Serpent(true));
        Object.FindObjectOfType<JormungandrHandler>().Enter();
        Host.Run(1.1f);
        serpent.EndOpening();
        serpent.EndAnimation();
        serpent.EndAnimation();
        // Each burrow surfaces at the hero's x, 700 and then 900, so the serpent tracks where he
        // stands at each clip end.
        foreach (float x in new[] { 700f, 900f })
        {
            Hero().transform.position = new Vector3(x, 136, 0);
            serpent.EndAnimation();
            Assert.Equal((Jormungandr.PlayState.Burrow2, x), (serpent.playState, serpent.transform.position.x));
        }
        serpent.EndAnimation();
        // The third burrow step brings it back to its start at 1600.
        Assert.Equal((Jormungandr.PlayState.Burrow3, 1600f), (serpent.playState, serpent.transform.position.x));
        serpent.EndAnimation();
        // 60 damage leaves 40, below phase two's 50 percent.
        serpent.Damage(60, DamageType.Neutral, 0);
        // The next clip end applies phase two: animator speed 1.5 and a red sprite.
        serpent.EndAnimation();
        Assert.Equal((1.5f, Color.red), (serpent.GetComponent<Animator>().speed, serpent.GetComponent<SpriteRenderer>().color));
        // At most eight clip ends are allowed for the serpent to reach its second rush state.
        for (int i = 0; i < 8 && serpent.playState != Jormungandr.PlayState.Rush2; i++) serpent.EndAnimation();
        // A scale x of -1 means it now faces left.
        Assert.Equal(-1, serpent.transform.localScale.x);
        // Beside the arena trigger, a wall since the fight began where the serpent is; pushed the way the serpent now faces.
        Hero().transform.position = new Vector3(1680, 136, 0);
        // The rush hits for phase two's attack of 20.
        HitsTheHero(20, () => serpent.SetRush(0));
        // The hero is left moving toward positive x.
        Assert.True(Hero().Speed.x > 0);
    }
}
