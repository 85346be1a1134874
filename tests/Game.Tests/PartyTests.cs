/*
 * Loads levels with the full party and checks how stored health and words set up heroes, and how
 * the HUD counters update. It also covers walking, jumping and falling with camera follow, attacks
 * and the Dwarf's block with its cooldown sprite, and swapping heroes. Swaps skip a hero at 0
 * health or a locked one. The last test checks that the lock is read from the hero in the slot.
 * Health and effects set on GameStatsManager before Load show up in the built party.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PartyTests : StandIn
{
    /// <summary>
    /// Returns the sprite name on the cooldown image of one party slot's HUD, so cooldown frames
    /// can be compared by name.
    /// </summary>
    static string CooldownFrame(Level.Parts level, int slot)
    {
        return level.Hud.charHUD[slot].getCooldownObject().GetComponent<Image>().sprite.name;
    }

    [Fact]
    public void PartyEntersWithStoredHealthAndWordsScaledPerCopyEachLevel()
    {
        Load("Overworld", () => Level.Managers());
        GameStatsManager.SetHP(new[] { 125, 60, 70 });
        for (int i = 0; i < 3; i++) GameStatsManager.AddEffect(i, WordsmithBuff.BuffType.BuffHealth);
        Level.Parts level = null;
        // Loads two levels in a row and expects the same values both times, so the words do not
        // stack again per level.
        for (int n = 1; n <= 2; n++)
        {
            level = Load("Level" + n, () => Level.Build());
            CharacterClass[] party = PartyManager.GetParty();
            // Copies 1, 2, 3 of the word add 10, 7, 5; health is set after, so 125 of 130 holds.
            Assert.Equal(new[] { 130, 87, 105 }, party.Select(h => h.maxHealth));
            Assert.Equal(new[] { 125, 60, 70 }, party.Select(h => h.health));
            Assert.Equal(new[] { true, false, false }, party.Select(h => h.gameObject.activeSelf));
            // The second slot's HUD bar holds 60 of 87 health.
            Assert.Equal(60f / 87f, level.Hud.charHUD[1].getHP(), 3);
        }
        PartyManager.AddGold(25);
        PartyManager.AddFood();
        PartyManager.AddTiles();
        // One frame lets the HUD refresh the gold, food and rune counters.
        Host.Step();
        Assert.Equal(new[] { "25", "1", "1" }, new[] { level.Hud.goldText.text, level.Hud.foodText.text, level.Hud.runeText.text });
    }

    [Fact]
    public void HeroLandsWalksToAWallAndJumpsWithTheCameraFollowingInBounds()
    {
        Level.Parts level = Load("Level1", () => Level.Build());
        CharacterClass hero = PartyManager.GetCurrentChar();
        Host.Run(0.5f);
        Assert.True(hero.IsGrounded);
        // The hero lands at y 136 with the camera x at 640, its left limit.
        Assert.Equal(136f, hero.transform.position.y, 1);
        Assert.Equal(640f, level.Camera.transform.position.x);

        // A tile at column 12 has its left face at 736 (768 minus 32), and the hero stops at 716,
        // 20 short of it. The camera then matches the hero's x.
        level.Tiles.PlaceTile(12, 2, 0);
        Host.SetAxis("Horizontal", 1);
        Host.Run(2);
        Host.SetAxis("Horizontal", 0);
        Assert.Equal(12 * 64 - 32 - 20, hero.transform.position.x, 1);
        Assert.Equal(hero.transform.position.x, level.Camera.transform.position.x, 1);

        Host.Press("Jump");
        Host.Run(0.2f);
        Assert.False(hero.IsGrounded);
        Assert.True(hero.transform.position.y > 200);
        Host.Release("Jump");
        Host.Run(1.5f);
        Assert.True(hero.IsGrounded);
        Assert.Equal(136f, hero.transform.position.y, 1);

        // After standing a while, walking off the ground's left end: the fall starts slow and speeds up.
        Host.Run(2);
        float y = hero.transform.position.y;
        Host.SetAxis("Horizontal", -1);
        // Steps until y first changes, up to 300 frames, then measures that first frame's drop.
        for (int i = 0; i < 300 && hero.transform.position.y == y; i++) Host.Step();
        float drop = y - hero.transform.position.y;
        Host.Step();
        // The first drop is under 5, and one frame later the total drop is more than twice that.
        Assert.True(hero.transform.position.x < -32 && drop > 0 && drop < 5);
        Assert.True(y - hero.transform.position.y > 2 * drop);
    }

    [Fact]
    public void HeroAttacksShieldsAndSwapsToTheNextLivingUnlockedHero()
    {
        Level.Parts level = Load("Level1", () => Level.Build());
        CharacterClass[] party = PartyManager.GetParty();
        Host.Run(0.5f);
        Tap("Attack");
        Assert.True(party[0].attack.isAttacking);
        Assert.Equal("Attack", Host.Playing(party[0].attack.GetComponent<Animator>()));

        // Holding Special starts the block with the cooldown at Sprite7. After Defend and one
        // second it shows Sprite5.
        Host.Press("Special");
        Host.Run(0.1f);
        Assert.Equal("StartBlock", Host.Playing(party[0].anim));
        Assert.Equal("Sprite7", CooldownFrame(level, 0));
        ((Dwarf)party[0]).Defend();
        Host.Run(1);
        Assert.Equal("Sprite5", CooldownFrame(level, 0));
        Host.Release("Special");
        Host.Run(0.1f);

        Vector3 at = party[0].transform.position;
        // The swap keeps the position and hides the previous hero.
        Tap("NextChar");
        Host.Run(0.3f);
        Assert.Same(party[1], PartyManager.GetCurrentChar());
        Assert.Equal(at, party[1].transform.position);
        Assert.False(party[0].gameObject.activeSelf);

        // party[2] at 0 health is skipped, so NextChar wraps around to party[0].
        party[2].SetHealth(0);
        Tap("NextChar");
        Host.Run(0.3f);
        Assert.Same(party[0], PartyManager.GetCurrentChar());

        // party[2] is alive again but locked, so PrevChar from party[0] skips it and lands on
        // party[1].
        party[2].SetHealth(50);
        GameStatsManager.SetCharacterState(2, false);
        Tap("PrevChar");
        Host.Run(0.3f);
        Assert.Same(party[1], PartyManager.GetCurrentChar());
    }

    [Fact]
    public void SwapsAskWhetherTheHeroInASlotIsUnlockedNotTheHeroOfThatNumber()
    {
        Load("Overworld", () => Level.Managers());
        // Slots hold heroes 0, 3 and 4, and heroes 3 and 4 are unlocked. Reaching slot 1 therefore
        // shows the lock is read for hero 3, not for hero number 1.
        GameStatsManager.setParty(new[] { 0, 3, 4 });
        PartyManager.current.partyPrefabs = GameStatsManager.getParty();
        GameStatsManager.SetHP(new[] { 100, 100, 100 });
        GameStatsManager.SetCharacterState(3, true);
        GameStatsManager.SetCharacterState(4, true);
        // init runs after partyPrefabs, HP and unlocks are set, so the party is built from them.
        PartyManager.init();
        Load("Level1", () => Level.Build());
        Host.Run(0.5f);
        Tap("NextChar");
        Host.Run(0.3f);
        Assert.Same(PartyManager.GetParty()[1], PartyManager.GetCurrentChar());
    }
}
