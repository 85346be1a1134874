using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using static TitleScene;

/// <summary>
/// The host's part for a dungeon level: the six hero prefabs, the managers kept from earlier
/// scenes, and the level scene (party spawner, input, camera, HUD, block loader or flat ground).
/// </summary>
public static class Level
{
    /// <summary>The layer the terrain tiles are on.</summary>
    public static int Terrain { get { return LayerMask.NameToLayer("Terrain"); } }
    /// <summary>Where PartySpawner stands: the party falls from here onto the ground (flat top at y 96, hero y 136).</summary>
    public static readonly Vector3 Spawn = new Vector3(192, 320, 0);

    /// <summary>What Build made, for the tests to reach.</summary>
    public class Parts
    {
        public TileContainer Tiles; public BlockLoader Loader; public Blockhandler Handler;
        public CameraControl Camera; public inGameHud Hud; public DebugDisplay Display;
    }

    /// <summary>The six hero prefabs in GameStatsManager order: Dwarf, Elf, Warrior, Witch, Valkyrie, DarkElf.</summary>
    public static CharacterClass[] Heroes()
    {
        Elf elf = Hero<Elf, RangedAttack>(80, 10, DamageType.Pierce);
        elf.superShot = Shot<PlayerProjectile>("SuperShot");
        DarkElf darkElf = Hero<DarkElf, DualAttack>(80, 12, DamageType.Slash);
        darkElf.shot = Shot<DarkElfSpecial>("DarkShot");
        Valkyrie valkyrie = Hero<Valkyrie, ValkyrieAttack>(100, 15, DamageType.Pierce);
        ValkyrieAttack swing = (ValkyrieAttack)valkyrie.attack;
        swing.parts = new ValkyrieSpecialPart[4];
        for (int i = 0; i < 4; i++)
        {
            swing.parts[i] = Box<ValkyrieSpecialPart>(Child("Part" + i, swing.transform), 80, 60, true);
            swing.parts[i].gameObject.SetActive(false);
        }
        return new CharacterClass[] { Hero<Dwarf, MeleeAttack>(120, 20, DamageType.Crush), elf,
            Hero<Warrior, MeleeAttack>(100, 15, DamageType.Slash), Hero<Witch, RangedAttack>(70, 12, DamageType.Neutral),
            valkyrie, darkElf };
    }

    static H Hero<H, A>(int health, float damage, DamageType type) where H : CharacterClass where A : PlayerAttack
    {
        GameObject go = Host.Prefab(typeof(H).Name);
        go.layer = LayerMask.NameToLayer("Player");
        go.AddComponent<Animator>();
        H hero = Box<H>(go, 40, 80, false);
        hero.maxHealth = hero.health = health;
        hero.damageValue = damage;
        hero.damageType = type;
        hero.flatDamageType = type == DamageType.Neutral ? GameStatsManager.flatDamageBonuses.all : (GameStatsManager.flatDamageBonuses)(type + 1);
        Movement move = (Movement)typeof(CharacterClass).GetField("move", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(hero);
        Mover(move);
        A attack = Box<A>(Child("Attack", go.transform), 60, 60, true);
        attack.transform.localPosition = new Vector3(40, 0, 0);
        attack.gameObject.AddComponent<Animator>();
        attack.cooldown = 0.5f;
        if (attack is RangedAttack ranged) ranged.projectile = Shot<PlayerProjectile>("Shot");
        hero.attack = attack;
        return hero;
    }

    /// <summary>Walks on the terrain layer: max speed 5 across, 15 up or down.</summary>
    public static void Mover(Movement move)
    {
        move.ground = 1 << Terrain;
        move.maxSpeed = new Vector2(5, 15);
    }

    static GameObject Child(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>Gives the object a BoxCollider2D of that size, a SpriteRenderer and a T.</summary>
    public static T Box<T>(GameObject go, float width, float height, bool trigger) where T : Component
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        go.AddComponent<SpriteRenderer>();
        return go.AddComponent<T>();
    }

    static T Shot<T>(string name) where T : Component { return Box<T>(Host.Prefab(name), 20, 10, true); }

    /// <summary>A 64-unit prefab on the terrain layer: a Tile, or a Hazard, IceTile, ThinIce... (trigger as given).</summary>
    public static T TilePrefab<T>(string name, bool trigger = false) where T : Tile
    {
        T tile = Box<T>(Host.Prefab(name), Tile.TILE_SIZE, Tile.TILE_SIZE, trigger);
        tile.gameObject.layer = Terrain;
        return tile;
    }

    /// <summary>An enemy prefab of kind T, 64 square, trigger, walking on the terrain, 30 health, attack 10.</summary>
    public static T Foe<T>(string name) where T : Enemy
    {
        GameObject go = Host.Prefab(name);
        go.AddComponent<Animator>();
        T foe = Box<T>(go, Tile.TILE_SIZE, Tile.TILE_SIZE, true);
        Mover(foe.move);
        foe.maxHealth = 30;
        foe.attack = 10;
        foe.invinDuration = 0.2f;
        return foe;
    }

    /// <summary>Builder of the objects kept from earlier scenes (GameStatsManager with Heroes() and portraits, sound, analytics, events, PartyManager), as a new run; Build adds them itself, with TestStuff, when none are kept.</summary>
    public static GameStatsManager Managers() { return Managers(false); }

    static GameStatsManager Managers(bool devScene)
    {
        // A new run of the game: nothing is blocked or fading yet.
        InputManager.blocked = CameraControl.blocked = false;
        inGameHud.fadeOutOff();
        BuildManagers();
        GameStatsManager stats = UnityEngine.Object.FindObjectOfType<GameStatsManager>();
        stats.characters = Heroes();
        stats.Portraits = Sprites(6);
        // A level opened directly: the game's own test-scene script gives full health and
        // unlocks the party after the stats start and before PartyManager starts.
        if (devScene) Make<TestStuff>("TestStuff");
        Make<PartyManager>("PartyManager").partyPrefabs = new[] { stats.characters[0], stats.characters[1], stats.characters[2] };
        return stats;
    }

    /// <summary>A level scene on flat ground (40 tiles, cells x 0..39 at y 1, camera bounds as wide); enemies stand 4, 8, ... tiles right of the spawn.</summary>
    public static Parts Build(params Enemy[] enemies)
    {
        Parts parts = Scene(enemies);
        for (int x = 0; x < 40; x++) parts.Tiles.PlaceTile(x, 1, 0);
        for (int i = 0; i < enemies.Length; i++) parts.Tiles.Place(3 + 4 * (i + 1), 2, enemies[i], -1f);
        Make<FlatBounds>("Bounds");
        return parts;
    }

    /// <summary>A level scene built by loader T from Levels/Blocks.xml (setup sets its fields; width 3, one padding row); enemies feed the block spawns.</summary>
    public static Parts Build<T>(Action<T> setup = null, params Enemy[] enemies) where T : BlockLoader
    {
        Parts parts = Scene(enemies);
        T loader = parts.Tiles.gameObject.AddComponent<T>();
        typeof(BlockLoader).GetField("totalWidth", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(loader, 3);
        loader.pad = 1;
        loader.tileContainer = parts.Tiles;
        loader.levelStart = Host.Prefab("LevelStart");
        loader.levelEnd = Host.Prefab("LevelEnd").AddComponent<LevelEnd>();
        loader.levelEnd.endArea = loader.levelEnd.gameObject.AddComponent<BoxCollider2D>();
        parts.Display = Make<DebugDisplay>("Debug");
        parts.Display.gameObject.AddComponent<Canvas>();
        parts.Display.labelPrefab = Host.Prefab("Label").AddComponent<Text>();
        loader.display = parts.Display;
        parts.Handler = loader.gameObject.AddComponent<Blockhandler>();
        setup?.Invoke(loader);
        parts.Loader = loader;
        return parts;
    }

    static Parts Scene(Enemy[] enemies)
    {
        if (PartyManager.current == null) Managers(true);
        Parts parts = new Parts();
        Make<PartySpawner>("PartySpawner").transform.position = Spawn;
        Make<InputManager>("InputManager");
        parts.Camera = Make<CameraControl>("Main Camera");
        parts.Camera.gameObject.AddComponent<Camera>();
        parts.Camera.transform.position = new Vector3(640, 352, -10);
        parts.Hud = Hud();
        parts.Tiles = Make<TileContainer>("Level");
        parts.Tiles.tiles = new Tile[] { TilePrefab<Tile>("Ground") };
        parts.Tiles.enemies = parts.Tiles.randomEnemies = enemies.Length > 0 ? enemies : new[] { Foe<Enemy>("Enemy") };
        parts.Tiles.scenery = new[] { Host.Prefab("Rock").AddComponent<Scenery>() };
        parts.Tiles.loader = parts.Tiles.gameObject.AddComponent<BlockList>();
        return parts;
    }

    static inGameHud Hud()
    {
        Canvas canvas = Make<Canvas>("HUD");
        inGameHud hud = canvas.gameObject.AddComponent<inGameHud>();
        hud.charHUD = new healthBar[3];
        for (int i = 0; i < 3; i++)
        {
            healthBar bar = hud.charHUD[i] = Make<Image>("Bar" + i, canvas.transform).gameObject.AddComponent<healthBar>();
            bar.portrait = Make<Image>("Portrait", bar.transform);
            bar.health = Make<Slider>("Health", bar.transform);
            bar.health.fillRect = (RectTransform)Make<Image>("Fill", bar.health.transform).transform;
            bar.decay = Make<Slider>("Decay", bar.transform);
            bar.cooldownIcon = Make<Image>("Cooldown", bar.transform);
            cooldown timer = Make<Animator>("Timer", bar.cooldownIcon.transform).gameObject.AddComponent<cooldown>();
            timer.gameObject.AddComponent<Image>();
            timer.cdAnimation = Sprites(8);
        }
        hud.cooldownIcons = Sprites(6);
        hud.fadePanel = Make<Image>("Fade", canvas.transform);
        hud.goldText = Make<Text>("Gold", canvas.transform);
        hud.foodText = Make<Text>("Food", canvas.transform);
        hud.runeText = Make<Text>("Runes", canvas.transform);
        return hud;
    }

    static Sprite[] Sprites(int count)
    {
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++) sprites[i] = new Sprite { name = "Sprite" + i };
        return sprites;
    }

    /// <summary>Flat ground's stand-in for the loader's camera bounds: two blocks wide.</summary>
    class FlatBounds : MonoBehaviour
    {
        void Start() { CameraControl.SetBounds(new Vector2(40 * Tile.TILE_SIZE, 704)); }
    }
}
