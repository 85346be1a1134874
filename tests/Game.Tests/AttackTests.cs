/*
 * Drives each hero's attack and special through the engine host and checks the results: animation
 * state, positions, cooldowns, and the damage the current hero reports to its listener. Play loads
 * Level1 with a chosen party and hooks the Hits recorder onto the leading hero. Foe then places a
 * wolf with fixed weaknesses on the row above the ground, so Play must run first because Foe uses
 * the level Play stored. Steps that animation events would trigger, such as opening a hitbox,
 * firing or teleporting, are called by hand when the test needs them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class AttackTests : StandIn
{
    /// <summary>
    /// Set by Play. Foe and the tests place tiles and wolves through it.
    /// </summary>
    Level.Parts level;
    /// <summary>
    /// xUnit builds a new test class instance for each test, so each test starts with an empty
    /// Dealt list.
    /// </summary>
    readonly Hits hits = new Hits();

    /// <summary>What the hero's hits dealt to enemies, as its words hear it.</summary>
    class Hits : DamageCauseListener
    {
        public readonly List<float> Dealt = new List<float>();
        /// <summary>
        /// Only the amount is kept. Assertions compare the sequence of amounts, so the order of
        /// hits matters.
        /// </summary>
        public void Signal(float amt, Enemy enemy) { Dealt.Add(amt); }
    }

    /// <summary>Level1 on flat ground with the heroes of those indices (Dwarf 0, Elf 1, Warrior 2, Witch 3, Valkyrie 4, DarkElf 5), the first landed at x 192 facing right.</summary>
    CharacterClass Play(params int[] heroes)
    {
        level = Load("Level1", () =>
        {
            Level.Parts parts = Level.Build();
            CharacterClass[] all = Object.FindObjectOfType<GameStatsManager>().characters;
            // The heroes are chosen by index from the freshly built prefabs, and the first index
            // becomes the current hero. For example, Play(0, 1, 2) leads with the Dwarf.
            Object.FindObjectOfType<PartyManager>().partyPrefabs = heroes.Select(i => all[i]).ToArray();
            return parts;
        });
        // Gives the party half a second to fall from Level.Spawn (y 320) onto the flat ground
        // before anything is asked of it.
        Host.Run(0.5f);
        // Only the leading hero is hooked, so damage from a hero switched in later would not be
        // recorded.
        PartyManager.GetCurrentChar().AddDamageCausedListener(hits);
        return PartyManager.GetCurrentChar();
    }

    /// <summary>A wolf standing on tile x (its x is 64 times that), 100 health, weak to slash (2) and crush (1.5), resisting pierce (0.5), blind to the hero.</summary>
    Wolf Foe(int x)
    {
        Wolf wolf = Level.Foe<Wolf>("Wolf");
        wolf.maxHealth = 100;
        wolf.repeat = 100;
        wolf.weaknesses.slash = 2;
        wolf.weaknesses.crush = 1.5f;
        wolf.weaknesses.pierce = 0.5f;
        // Row 2 sits on the ground row 1. Tile x is 64 times the index, so Foe(4) stands at 256.
        return (Wolf)level.Tiles.Place(x, 2, wolf, 0);
    }

    [Fact]
    public void SwingHitsTheFoeInFrontOnceItsHitboxOpensByDamageAndWeakness()
    {
        MeleeAttack swing = (MeleeAttack)Play(0, 1, 2).attack;
        Wolf wolf = Foe(4);
        Tap("Attack");
        Assert.Equal("Attack", Host.Playing(swing.GetComponent<Animator>()));
        Host.Run(0.1f);
        // The attack animation is playing, but no damage is done until EnableCollider opens the
        // hitbox.
        Assert.Empty(hits.Dealt);
        swing.EnableCollider();
        Host.Run(0.2f);
        Assert.Equal(new[] { 30f }, hits.Dealt); // 20 crush x 1.5, and the wolf is thrown back
        // The wolf started at 256, so being past 300 shows it was knocked to the right.
        Assert.True(wolf.transform.position.x > 300);
        swing.End();
        Assert.False(swing.GetComponent<BoxCollider2D>().enabled || swing.isAttacking);
        // Within the half-second cooldown a press starts nothing.
        Tap("Attack");
        Assert.False(swing.isAttacking);
        Host.Run(0.3f);
        Tap("Attack");
        Assert.True(swing.isAttacking);
    }

    [Fact]
    public void ElfShotsHitTheFirstFoeOrFlyFourTilesAndTheSuperShotHitsTwiceAsHard()
    {
        RangedAttack bow = (RangedAttack)Play(1, 0, 2).attack;
        Foe(6);
        Tap("Attack");
        Assert.Equal("Attack", Host.Playing(bow.anim));
        bow.Fire();
        Host.Run(0.5f);
        Assert.Equal(new[] { 5f }, hits.Dealt); // 10 pierce x 0.5; the shot is spent
        Assert.Null(Object.FindObjectOfType<PlayerProjectile>());

        Tap("Special");
        Assert.Equal("Special", Host.Playing(bow.anim));
        bow.SignalChar();
        Host.Run(0.3f);
        // The super shot hits for 10, twice the plain shot's 5 after the same pierce weakness.
        Assert.Equal(new[] { 5f, 10f }, hits.Dealt);

        // Facing left, a shot that meets nothing turns with it and is gone past four tiles (256).
        Move("Horizontal", -1);
        Host.Run(0.5f);
        Tap("Attack");
        bow.Fire();
        PlayerProjectile shot = Object.FindObjectOfType<PlayerProjectile>();
        Host.Run(0.4f);
        Assert.Equal(-1, shot.transform.localScale.x);
        Host.Run(0.2f);
        // Unity's overloaded == reports a destroyed object as null. Assert.Null would not, because
        // the C# reference still exists.
        Assert.True(shot == null);
    }

    [Fact]
    public void WarriorDashesAgainstItsFacingUntilAWallThenCoolsDown()
    {
        CharacterClass warrior = Play(2, 0, 1);
        level.Tiles.PlaceTile(1, 2, 0);
        Tap("Special");
        Assert.Equal("Special", Host.Playing(warrior.anim));
        Host.Run(0.3f);
        // The wall tile at x 64 has its right face at 96. The warrior's box is 40 wide, so
        // stopping against the wall leaves its centre between 100 and 116. Its facing stays right
        // while it moves left.
        Assert.InRange(warrior.transform.position.x, 100, 96 + 20);
        Assert.Equal(1, warrior.Direction);
        // Within its second of cooldown a press does not dash again.
        Move("Horizontal", 1);
        float x = warrior.transform.position.x;
        Tap("Special");
        Host.Run(0.3f);
        Assert.True(warrior.transform.position.x >= x);
    }

    [Fact]
    public void WitchShockwaveThrowsEveryFoeWithinSixTilesAwayFromHer()
    {
        CharacterClass witch = Play(3, 0, 1);
        // 128 left, 192 right and 448 right of her; the special waits out its first second of play.
        Wolf[] wolves = { Foe(1), Foe(6), Foe(10) };
        Host.Run(0.5f);
        Tap("Special");
        Assert.Equal("Special", Host.Playing(witch.attack.GetComponent<Animator>()));
        Host.Run(0.3f);
        Assert.True(wolves[0].transform.position.x < 40);
        Assert.True(wolves[1].transform.position.x > 420);
        // The third wolf is 448 from the witch, beyond six tiles (384), so it stays on its tile at
        // 640.
        Assert.Equal(640, wolves[2].transform.position.x);
    }

    [Fact]
    public void ValkyrieChargeReleasesTheSwingItsChargeReached()
    {
        ValkyrieAttack swing = (ValkyrieAttack)Play(4, 0, 1).attack;
        Animator anim = swing.GetComponent<Animator>();
        Foe(4);
        // Waits out the cooldown, holds Special, runs the given charge step while held, then
        // releases and reports which animation the release chose.
        string Release(System.Action charge)
        {
            Host.Run(0.5f);
            Host.Press("Special");
            Host.Run(0.1f);
            charge();
            Host.Release("Special");
            Host.Run(0.1f);
            return Host.Playing(anim);
        }
        Assert.Equal("Special1", Release(() =>
        {
            Tap("Attack");
            Assert.Equal("Charge", Host.Playing(anim));
            swing.PartialCharge();
        }));
        // Opening part 0 for a tenth of a second and closing it again gives the partial-charge
        // hit. Part 2, opened after the full charge, gives the second.
        swing.EnableSpecial(0);
        Host.Run(0.1f);
        swing.DisableSpecial();
        Assert.Equal("Special2", Release(swing.FullCharge));
        swing.EnableSpecial(2);
        Host.Run(0.1f);
        Assert.Equal(new[] { 9f, 11.25f }, hits.Dealt); // 15 pierce x 1.2 or 1.5 x 0.5
        // Released before any charge: a plain swing.
        Assert.Equal("Attack", Release(() => { }));
    }

    [Fact]
    public void DarkElfShotMarksAFoeThenTheElfBlinksBesideItAndStrikesWithAlternatingSwings()
    {
        DarkElf elf = (DarkElf)Play(5, 0, 1);
        elf.speed = 10;
        Foe(9);
        Tap("Special");
        Host.Run(0.5f);
        Assert.Equal("Special1", Host.Playing(elf.anim));
        // After half a second the dark shot has hit the wolf at tile 9 and is gone, leaving the
        // foe marked.
        Assert.Null(Object.FindObjectOfType<DarkElfSpecial>());
        elf.Teleport();
        // The wolf stands at 9 × 64 = 576. The elf lands one tile plus 25 to its left and 5 above
        // the row's 128, at depth −2.
        Assert.Equal(new Vector3(576 - 64 - 25, 128 + 5, -2), elf.transform.position);
        MeleeAttack swing = (MeleeAttack)elf.attack;
        Assert.Equal("Attack2", Host.Playing(swing.GetComponent<Animator>()));
        swing.EnableCollider();
        Host.Run(0.1f);
        Assert.Equal(new[] { 24f }, hits.Dealt); // 12 slash x 2
        swing.End();
        Host.Run(0.5f);
        Tap("Attack");
        Assert.Equal("Attack", Host.Playing(swing.GetComponent<Animator>()));
    }

    [Fact]
    public void DarkElfFacingLeftShootsFromItsLeftSideAndMarksTheFoeThere()
    {
        DarkElf elf = (DarkElf)Play(5, 0, 1);
        elf.speed = 10;
        Move("Horizontal", -1);
        Host.Run(0.5f);
        Wolf wolf = Foe(0);
        Host.Press("Special");
        // A single frame catches the dark shot in flight, before it reaches the wolf.
        Host.Step();
        Assert.True(Object.FindObjectOfType<DarkElfSpecial>().transform.position.x < elf.transform.position.x);
        Host.Release("Special");
        Host.Run(0.5f);
        Assert.Equal("Special1", Host.Playing(elf.anim));
        elf.Teleport();
        Assert.Equal(wolf.transform.position.x + 64 + 25, elf.transform.position.x);
    }

    [Fact]
    public void SwingWithoutAnAnimatorStartsWithItsHitboxOffAndStillHits()
    {
        // The Dwarf's swing is made without an Animator of its own.
        Object.DestroyImmediate(Load("Overworld", () => Level.Managers()).characters[0].attack.GetComponent<Animator>());
        MeleeAttack swing = (MeleeAttack)Play(0, 1, 2).attack;
        Assert.False(swing.GetComponent<BoxCollider2D>().enabled || swing.GetComponent<SpriteRenderer>().enabled);
        Foe(4);
        Tap("Attack");
        Assert.True(swing.isAttacking && swing.GetComponent<SpriteRenderer>().enabled);
        swing.EnableCollider();
        Host.Run(0.2f);
        Assert.Equal(new[] { 30f }, hits.Dealt);
    }

    [Fact]
    public void DwarfShieldTurnsAsideHitsFromTheFrontOnly()
    {
        Dwarf dwarf = (Dwarf)Play(0, 1, 2);
        Host.Press("Special");
        Host.Run(0.1f);
        // Calls the shield moment directly, as the held special's animation would.
        dwarf.Defend();
        Wolf front = Foe(4);
        dwarf.transform.position = new Vector3(220, 136, 0);
        Host.Run(0.3f); // the wolf in front is thrown back, the one behind hurts
        // The Dwarf's 120 health is unchanged after the wolf in front made contact.
        Assert.Equal(120, dwarf.health);
        Assert.True(front.transform.position.x > 300);
        Foe(2);
        dwarf.transform.position = new Vector3(170, 136, 0);
        Host.Run(0.3f);
        // 120 − 10 = 110, the attack Level.Foe gives the wolf standing behind at 128.
        Assert.Equal(110, dwarf.health);
    }
}
