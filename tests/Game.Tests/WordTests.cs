/*
 * Checks that a hero's equipped words change combat: one test strikes a wolf with damage, leech
 * and bleed words, the other watches a possessing spirit and a low shot slow, weaken and tint a
 * hero wearing damage reduction. Scene loads the overworld for the managers, sets HP and gives
 * hero 0 the words, sets up a wolf that never harms, then loads the level with it. Walk measures
 * how far the hero gets in 0.5 s of full right input, then lets 0.3 s pass so the next walk starts
 * at rest.
 */
using UnityEngine;
using Xunit;
using Buff = WordsmithBuff.BuffType;

public class WordTests : StandIn
{
    /// <summary>The level with a harmless standing wolf of that health; the dwarf leads, wearing the words.</summary>
    static (CharacterClass, Wolf) Scene(float wolfHealth, params Buff[] words)
    {
        Load("Overworld", () => Level.Managers());
        GameStatsManager.SetHP(new[] { 100, 80, 100 });
        foreach (Buff word in words) GameStatsManager.AddEffect(0, word);
        Wolf wolf = Level.Foe<Wolf>("Wolf");
        wolf.maxHealth = wolfHealth;
        wolf.attack = 0;
        wolf.repeat = 100;
        Load("Level1", () => Level.Build(wolf));
        Host.Run(0.5f);
        // The wolf is looked up in the loaded scene because the one configured above is only the
        // template.
        return (PartyManager.GetCurrentChar(), Object.FindObjectOfType<Wolf>());
    }

    static float Walk(CharacterClass hero)
    {
        float from = hero.transform.position.x;
        Host.SetAxis("Horizontal", 1);
        Host.Run(0.5f);
        Host.SetAxis("Horizontal", 0);
        float walked = hero.transform.position.x - from;
        Host.Run(0.3f);
        return walked;
    }

    [Fact]
    public void DamageLeechAndBleedWordsStrikeHealAndBleedTheEnemyToDeath()
    {
        (CharacterClass hero, Wolf wolf) = Scene(29, Buff.BuffDamage, Buff.BuffLeech, Buff.BuffBleed);
        // Places the hero 60 to the left of the wolf and 8 higher, inside melee reach.
        hero.transform.position = wolf.transform.position - new Vector3(60, -8, 0);
        Tap("Attack");
        ((MeleeAttack)hero.attack).EnableCollider();
        // The collider is opened by hand for 0.05 s so exactly one hit lands.
        Host.Run(0.05f);
        ((MeleeAttack)hero.attack).DisableCollider();
        // 20 + 5 dealt leaves the wolf 4 and heals 10% of 25; the bleed takes 10% of 25 every 2 s for 4 s.
        Assert.Equal(102, hero.health);
        // After 3 s the wolf is still alive and idle; the bleed's last tick in the next 1.5 s
        // kills it.
        Host.Run(3);
        Assert.Equal(Wolf.State.Idle, wolf.state);
        Host.Run(1.5f);
        // A destroyed Unity object compares equal to null.
        Assert.True(wolf == null);
    }

    [Fact]
    public void DebuffsSlowWeakenAndTintTheWardedHeroUntilTheyRunOut()
    {
        (CharacterClass hero, Wolf wolf) = Scene(10, Buff.BuffDR, Buff.BuffKnockBack);
        // Speed with no debuff, to compare against later walks.
        float normal = Walk(hero);
        Fylgia ghost = Level.Foe<Fylgia>("Fylgia");
        // The spirit template neither collides nor shows, so only its possession is tested.
        ghost.GetComponent<BoxCollider2D>().enabled = ghost.GetComponent<SpriteRenderer>().enabled = false;
        Object.Instantiate(ghost).SetEnemy(wolf);
        Host.Step();
        // Ten damage kills the wolf, whose health is 10, which frees the spirit.
        wolf.Damage(10, DamageType.Slash, 0);
        // Waits up to 300 frames for the spirit to reach the hero and strike.
        for (int i = 0; i < 300 && hero.health == 100; i++) Host.Step();
        // The spirit rose from the slain wolf and possessed the hero: 10 less 5 reduction, pushed at 0.8 of full speed.
        Assert.Equal(95, hero.health);
        Assert.Equal(4f, Mathf.Abs(hero.Speed.x), 3);
        // Damage is 16 against the normal 20 seen later, the same 0.8 factor as the slowed walk,
        // and the tint halves the red channel.
        Assert.Equal((16f, 0.5f), (hero.damageValue, hero.PlayerColor.r));
        Host.Run(0.6f);
        Assert.Equal(normal * 0.8f, Walk(hero), 2);
        Host.Run(2);
        // About 2.6 s after the hit, damage, colour and speed are back to normal.
        Assert.Equal((20f, Color.white), (hero.damageValue, hero.PlayerColor));
        Assert.Equal(normal, Walk(hero), 2);

        LowShot shot = Level.Box<LowShot>(Host.Prefab("LowShot"), 20, 10, true);
        // The shot starts 100 to the right of the hero and flies left into it.
        Object.Instantiate(shot, hero.transform.position + new Vector3(100, 0, 0), Quaternion.identity).Fire(new Vector2(-1, 0), 8, 10, 4);
        Host.Run(0.2f);
        // Health drops from 95 to 90 and the same red tint returns.
        Assert.Equal((90, 0.5f), (hero.health, hero.PlayerColor.r));
        Host.Run(0.6f);
        Assert.Equal(normal * 0.8f, Walk(hero), 2);
        Host.Run(2);
        Assert.Equal(Color.white, hero.PlayerColor);
        Assert.Equal(normal, Walk(hero), 2);
    }
}
