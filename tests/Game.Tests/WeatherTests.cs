/*
 * Builds a one-hero level with weather, lights, a sun, a scrolling backdrop and an animated tree,
 * then checks how each responds as the camera and hero move. OneHeroLevel.Build is the shared
 * setup: managers first, then a warrior prefab for every party slot, a spawner at the given point
 * and a camera there. The test's builder lambda fills outer locals so the assertions can reach the
 * objects after Load returns. Block setup is handed to the Blockhandler by hand, and later checks
 * depend on the hero's height and on the camera's x.
 */
using UnityEngine;
using Xunit;
using static TitleScene;

/// <summary>The smallest level the camera scripts accept: managers, one hero made by the game's PartySpawner, the camera.</summary>
public static class OneHeroLevel
{
    public static CameraControl Build(Vector3 at)
    {
        BuildManagers();
        // The one Warrior component fills all three party slots, so whichever hero is current
        // carries the collider, animator and sprite renderer added below.
        GameObject prefab = Host.Prefab("Warrior");
        CharacterClass hero = prefab.AddComponent<Warrior>();
        prefab.AddComponent<BoxCollider2D>();
        prefab.AddComponent<Animator>();
        prefab.AddComponent<SpriteRenderer>();
        Make<PartyManager>("PartyManager").partyPrefabs = new[] { hero, hero, hero };
        Make<PartySpawner>("PartySpawner").transform.position = at;
        CameraControl cam = Make<CameraControl>("Main Camera");
        cam.gameObject.AddComponent<Camera>();
        // The camera keeps the spawn point's x and y but sits at z -10, in front of the level at z
        // 0.
        cam.transform.position = new Vector3(at.x, at.y, -10);
        return cam;
    }
}

public class WeatherTests : StandIn
{
    static ParticleSystem[] Emitter(string name)
    {
        // One system at rate 100; the rain check later treats 100 as the full rate it ramps up to.
        ParticleSystem p = Host.Prefab(name).AddComponent<ParticleSystem>();
        p.emissionRate = 100;
        return new[] { p };
    }

    /// <summary>
    /// A block with no tiles, scenery or enemies, spanning x to x + 1, with 0 and the given y as
    /// its last two values.
    /// </summary>
    static LoadedBlock Block(int x, float y) { return new LoadedBlock(new Tile[0], new Scenery[0], new Enemy[0], x, x + 1, 0, y); }

    [Fact]
    public void ACaveLevelBringsWeatherLightsTheSunAndTheBackdrop()
    {
        InputManager.blocked = true; // the intro: the camera still follows
        // Assigned inside the builder closure so the assertions after Load can reach these
        // objects.
        GameObject hills = null; Animator tree = null; Sun sun = null; CaveLight cave = null; Blockhandler handler = null; FireLight high = null;
        CameraControl cam = Load("Jotunheim1", () => {
            CameraControl c = OneHeroLevel.Build(new Vector3(640, 352, 0));
            Make<InputManager>("InputManager");
            hills = new GameObject("Hills");
            c.background.backgroundLayers = new[] { new BackgroundLayer { layer = hills, scrollFactor = 0.5f } };
            Make<LightManager>("LightManager").lighting = true;
            WeatherManager weather = Make<WeatherManager>("Weather");
            weather.rainEmitterTemplates = Emitter("Rain");
            weather.snowEmitterTemplates = Emitter("Snow");
            // A rain chance of 1 means rain is always picked, which is why the first emitter rises
            // and the second stays at 0.
            weather.gameObject.AddComponent<LoadRandomWeather>().rainChance = 1;
            Make<FireLight>("Torch").transform.position = new Vector3(900, -900, 0);
            high = Make<FireLight>("High Torch");
            cave = Make<CaveLight>("CaveLight");
            cave.endColor = Color.black;
            cave.pLight = Make<PlayerLight>("PlayerLight");
            cave.pLight.enabled = false;
            sun = Make<Sun>("Sun");
            handler = Make<Blockhandler>("Blocks");
            handler.enabled = false; // BlockLoader's Start calls Setup; the test does it below
            // The sun and the cave light are told when Setup runs, in this order.
            handler.listeners = new PostLoader[] { sun, cave };
            tree = Make<AnimatedScenery>("Tree").gameObject.AddComponent<Animator>();
            return c;
        });
        // What BlockLoader hands over: two blocks, the second 1280 lower.
        handler.Setup(new[] { Block(0, 0), Block(1, -1280) });
        Host.Step();

        ParticleSystem[] emitters = cam.GetComponentsInChildren<ParticleSystem>();
        // Rain starts partway, between 1 and 50, and after 3 s reaches 99 to 100, so the emission
        // fades in.
        Assert.InRange(emitters[0].emissionRate, 1, 50);
        Assert.Equal(0, emitters[1].emissionRate);
        Host.Run(3);
        Assert.InRange(emitters[0].emissionRate, 99, 100);

        Assert.InRange(tree.speed, 1, 1.1f);
        // With scroll factor 0.5 and the camera at x 640, the backdrop sits at 640 - 320 = 320.
        Assert.Equal(new Vector3(640 - 320, hills.transform.position.y, 0), hills.transform.position);
        Assert.Equal(cam.transform, sun.transform.parent);
        // The sun hangs on the camera at local x 640; after the camera moves from 640 to 3200 it
        // reads -640.
        Assert.Equal(640, sun.transform.localPosition.x);
        cam.transform.position = new Vector3(3200, cam.transform.position.y, -10); // scrolled on
        Host.Step();
        Assert.Equal(-640, sun.transform.localPosition.x);
        Assert.Equal(3200 - 320, hills.transform.position.x); // 1600 wraps to 320

        Assert.False(high.enabled); // above lightStart: only the deep torch burns
        // Near the top, light 0 burns at 0.9 and light 1 is off, with a white shadow colour.
        Assert.Equal(0.9f, Shader.globals["LightIntensity0"]);
        Assert.Equal(0f, Shader.globals["LightIntensity1"]);
        Assert.Equal(Color.white, Shader.globals["ShadowColor"]);
        Transform hero = PartyManager.GetCurrentChar().transform;
        // Moving the hero down to y -928, near the deep torch, switches on the player light and
        // sends its position to the shader.
        hero.position = new Vector3(640, -928, 0);
        Host.Run(0.1f);
        Assert.True(cave.pLight.enabled);
        Assert.Equal(new Vector4(640, -928, 0, 0), Shader.globals["lightpos1"]);
        hero.position = new Vector3(640, 352, 0);
        Host.Step();
        // Back at the spawn height, the shadow colour becomes the cave light's end colour, black.
        Assert.Equal(Color.black, Shader.globals["ShadowColor"]);
        // The flag is static, so it is reset for whatever runs next.
        InputManager.blocked = false;
    }
}
