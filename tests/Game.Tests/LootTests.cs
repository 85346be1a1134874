/*
 * Exercises drops and pickups in a built level. Item makes a falling pickup of one type, which the
 * tests use as a foe's loot prefab or place directly on tiles. The first test slays a wolf with
 * fixed drops and collects them by walking right. The second lets a goblin take gold from the
 * ground and drop it scaled. The third checks that debug keys act only after Host.DebugBuild is
 * set.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LootTests : StandIn
{
    /// <summary>A 32-unit pickup of that type that falls onto the terrain and shows a PickUpText when taken.</summary>
    static Pickup Item(ItemType type)
    {
        Pickup item = Level.Box<Pickup>(Host.Prefab(type.ToString()), 32, 32, true);
        Level.Mover(item.move);
        item.type = type;
        item.text = Host.Prefab("PickUpText").AddComponent<Text>().gameObject.AddComponent<PickUpText>();
        return item;
    }

    [Fact]
    public void SlainFoeDropsGoldFoodAndARuneThatFallAndArePickedUpWithFloatingTexts()
    {
        Level.Parts level = Load("Level1", () => Level.Build());
        Wolf prefab = Level.Foe<Wolf>("Wolf");
        // Min and max gold are both 5 and both chances are 1, so the drop is fixed: exactly 5
        // gold, one food and one rune.
        prefab.loot = new DropItem { gold = Item(ItemType.Gold), food = Item(ItemType.Food), rune = Item(ItemType.Rune),
            minGoldDrop = 5, maxGoldDrop = 5, foodChance = 1, runeChance = 1 };
        Wolf wolf = (Wolf)level.Tiles.Place(6, 3, prefab, 0);
        Host.Run(0.5f);
        wolf.Damage(100, DamageType.Neutral, 0);
        Host.Run(0.5f);
        Pickup[] loot = Object.FindObjectsOfType<Pickup>();
        // All three drops fall to the same resting height, 112.
        Assert.Equal(new[] { 112f, 112f, 112f }, loot.Select(p => p.transform.position.y));
        Assert.Equal(5, loot.Single(p => p.type == ItemType.Gold).valueGold);

        // Walking right for 0.6 s reaches the drops left by the wolf at column 6.
        Host.SetAxis("Horizontal", 1);
        Host.Run(0.6f);
        Host.SetAxis("Horizontal", 0);
        Assert.Equal(new[] { 5, 1, 1 }, new[] { PartyManager.GetGold(), PartyManager.GetFood(), PartyManager.GetTiles() });
        Text[] texts = Object.FindObjectsOfType<PickUpText>().Select(t => t.GetComponent<Text>()).ToArray();
        Assert.Equal(new[] { "5G", "+FOOD", "+RUNE" }, texts.Select(t => t.text));
        // Gold is yellow, food green and rune white, and only the rune text is set larger, at 48.
        Assert.Equal(new[] { Color.yellow, Color.green, Color.white }, texts.Select(t => t.color));
        Assert.Equal(48, texts[2].fontSize);
        Assert.All(texts, t => Assert.True(t.transform.position.y > 112));
        // Within a second every floating text has removed itself.
        Host.Run(1);
        Assert.Empty(Object.FindObjectsOfType<PickUpText>());
    }

    [Fact]
    public void GoblinStealsGoldLyingAboutAndDropsItScaledWhenSlain()
    {
        Level.Parts level = Load("Level1", () => Level.Build());
        Pickup coin = Item(ItemType.Gold);
        coin.valueGold = 15;
        Goblin goblin = Level.Foe<Goblin>("Goblin");
        goblin.loot.gold = coin;
        // Gold 15 times 1.5 is 22.5, and the coin dropped later holds 22.
        goblin.goldMultiplier = 1.5f;
        level.Tiles.Place(12, 2, coin, 0);
        Pickup food = (Pickup)level.Tiles.Place(11, 2, Item(ItemType.Food), 0);
        goblin = (Goblin)level.Tiles.Place(10, 2, goblin, 0);
        // After 1 s both pickups remain. After 2 s only the food is left, so the goblin takes the
        // gold and passes the food.
        Host.Run(1);
        Assert.Equal(2, Object.FindObjectsOfType<Pickup>().Length);
        Host.Run(1);
        Assert.Equal(new[] { food }, Object.FindObjectsOfType<Pickup>());
        Assert.Equal("Pickup", Host.Playing(goblin.GetComponent<Animator>()));
        goblin.Damage(100, DamageType.Neutral, 0);
        Host.Step();
        Assert.Equal(22, Object.FindObjectsOfType<Pickup>().Single(p => p != food).valueGold);
        // The stolen gold never reaches the party purse.
        Assert.Equal(0, PartyManager.GetGold());
    }

    [Fact]
    public void DebugKeysCheatOnlyInADebugBuild()
    {
        Level.Parts level = Load("Level1", () =>
        {
            Level.Parts parts = Level.Build();
            TitleScene.Make<DebugManager>("Debug");
            return parts;
        });
        CharacterClass hero = PartyManager.GetCurrentChar();
        Host.Run(0.5f);
        // Without a debug build, key 6 leaves gold at 0.
        Tap("6");
        Assert.Equal(0, GameStatsManager.getGold());
        Host.DebugBuild = true;
        Tap("6");
        Tap("7");
        // Key 6 gives 10000 gold and key 7 brings food to 5.
        Assert.Equal(new[] { 10000, 5 }, new[] { GameStatsManager.getGold(), PartyManager.GetFood() });
        hero.SetHealth(50);
        // Key 2 restores the hero from 50 to full health, 120.
        Tap("2");
        Assert.Equal(120, hero.health);
        Tap("1");
        Assert.False(hero.GetComponent<BoxCollider2D>().enabled);
        // The second press of 1 turns the collider back on before the next key.
        Tap("1");
        // Holding 4 for one frame moves the hero to the camera's right limit at height 452.
        Host.Press("4");
        Host.Step();
        Host.Release("4");
        Assert.Equal(new Vector3(CameraControl.current.MaxX, 452, 0), hero.transform.position);
        Enemy foe = (Enemy)level.Tiles.Place(6, 2, Level.Foe<Enemy>("Enemy"), 0);
        Tap("5");
        // Unity's == reports a destroyed object as null, so key 5 destroyed the foe.
        Assert.True(foe == null);
        Tap("3");
        // Key 3 drops the hero to 0 health and plays the Death animation.
        Assert.Equal(0, hero.health);
        Assert.Equal("Death", Host.Playing(hero.anim));
    }
}
