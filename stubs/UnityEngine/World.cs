// Engine stand-in: the running world (every live object, the frame loop, scene loads) and Host,
// the one class of the stand-in's own that a host program drives. Nothing here is the engine's.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal static class World
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Behaviour> toWake = new List<Behaviour>();
        internal static bool building;
        internal static string pendingLevel;

        internal static void Register(GameObject go) { objects.Add(go); }

        /// <summary>Objects in the scene: not destroyed, not prefabs.</summary>
        internal static IEnumerable<GameObject> Live() { return objects.Where(g => !g.destroyed && !g.IsAsset).ToList(); }

        /// <summary>A behaviour just added: awake now, or when the scene build ends.</summary>
        internal static void Started(Behaviour b)
        {
            if (b.owner.IsAsset) return;
            if (building) { toWake.Add(b); return; }
            if (!b.owner.activeInHierarchy) return;
            b.Wake();
            if (b.enabled) b.SendEnable();
        }

        internal static void WakeAll()
        {
            foreach (Behaviour b in toWake.ToList())
            {
                if (b.destroyed || b.owner.IsAsset || !b.owner.activeInHierarchy) continue;
                b.Wake();
                if (b.enabled) b.SendEnable();
            }
            toWake.Clear();
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is Component c && !(obj is Transform))
            {
                if (c is Behaviour b && b.enabled && b.awoken && c.owner.activeInHierarchy) b.Send("OnDisable");
                if (c is Behaviour b2 && b2.awoken) b2.Send("OnDestroy");
                c.destroyed = true;
                c.owner.components.Remove(c);
                return;
            }
            GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
            foreach (Transform t in go.transform.Subtree().Reverse())
            {
                foreach (Behaviour b in t.gameObject.components.OfType<Behaviour>())
                {
                    if (b.enabled && b.awoken && t.gameObject.activeInHierarchy) b.Send("OnDisable");
                    if (b.awoken) b.Send("OnDestroy");
                }
            }
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            foreach (Transform t in go.transform.Subtree())
            {
                t.gameObject.destroyed = true;
                foreach (Component comp in t.gameObject.components) comp.destroyed = true;
            }
        }

        internal static void Frame(float dt)
        {
            Time.Advance(dt);
            Input.BeginFrame();
            var behaviours = Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour b in behaviours)
                if (!b.started && b.enabled && !b.destroyed && b.owner.activeInHierarchy) { b.started = true; b.Send("Start"); }
            Physics2D.Step();
            foreach (MonoBehaviour b in Live().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
            {
                var due = b.invokes.Where(i => i.due <= Time.time).ToList();
                foreach (var i in due) { b.invokes.Remove(i); if (!b.destroyed) b.Send(i.method); }
            }
            foreach (MonoBehaviour b in behaviours)
                if (b.started && b.enabled && !b.destroyed && b.owner.activeInHierarchy) b.Send("Update");
            foreach (MonoBehaviour b in behaviours)
                if (b.started && b.enabled && !b.destroyed && b.owner.activeInHierarchy) b.Send("LateUpdate");
            EndOfFrame();
        }

        internal static void EndOfFrame()
        {
            foreach (Object o in pendingDestroy.ToList()) DestroyNow(o);
            pendingDestroy.Clear();
            objects.RemoveAll(g => g.destroyed);
            if (pendingLevel != null) LoadNow();
        }

        static void LoadNow()
        {
            string level = pendingLevel;
            pendingLevel = null;
            foreach (GameObject go in Live().Where(g => g.transform.parent == null && !g.kept)) DestroyNow(go);
            objects.RemoveAll(g => g.destroyed);
            var kept = Live().ToList();
            Host.BuildScene(level);
            int index = Host.SceneIndex(level);
            foreach (GameObject go in kept)
                foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList()) b.Send("OnLevelWasLoaded", index);
        }
    }

    /// <summary>
    /// What a host program drives in place of the engine's player loop: scene builds and scene
    /// builders, prefabs, frame steps, input, the PlayerPrefs file, the debug-build flag, reset.
    /// </summary>
    public static class Host
    {
        static readonly List<string> sceneNames = new List<string>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Starts building a scene: its name becomes loadedLevelName; the objects made until EndScene are its own.</summary>
        public static void BeginScene(string name)
        {
            Application.loadedLevelName = name;
            Time.LevelLoaded();
            World.building = true;
        }

        /// <summary>Ends the build: the new scene's behaviours get Awake and OnEnable, as a loaded scene does.</summary>
        public static void EndScene()
        {
            World.building = false;
            World.WakeAll();
        }

        /// <summary>Registers what Application.LoadLevel(name) builds.</summary>
        public static void RegisterScene(string name, Action build)
        {
            if (!builders.ContainsKey(name)) sceneNames.Add(name);
            builders[name] = build;
        }

        internal static int SceneIndex(string name) { return sceneNames.FindIndex(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase)); }

        internal static void BuildScene(string name)
        {
            BeginScene(name);
            try { if (builders.TryGetValue(name, out Action build)) build(); }
            finally { EndScene(); }
        }

        /// <summary>A new prefab: outside the scene (never updated, found or unloaded), with what is added or parented under it.</summary>
        public static GameObject Prefab(string name)
        {
            GameObject go = new GameObject(name);
            go.isAsset = true;
            return go;
        }

        /// <summary>Registers a prefab that Resources.Load(path) returns.</summary>
        public static void RegisterResource(string path, Object prefab) { resources[path] = prefab; }

        /// <summary>Runs one frame of deltaTime seconds (before timeScale).</summary>
        public static void Step(float deltaTime = 1f / 60f) { World.Frame(deltaTime); }

        /// <summary>Runs frames for the given seconds.</summary>
        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            for (float t = 0; t < seconds; t += deltaTime) World.Frame(deltaTime);
        }

        /// <summary>A button or key goes down in the next frame; Release lets it up in the next frame.</summary>
        public static void Press(string name) { Input.Press(name); }
        public static void Release(string name) { Input.Release(name); }
        public static void SetAxis(string name, float value) { Input.axes[name] = value; }

        /// <summary>Where PlayerPrefs keep their data (null: in memory only).</summary>
        public static void SetPrefsFile(string path) { PlayerPrefs.Open(path); }
        public static bool DebugBuild { get { return Debug.isDebugBuild; } set { Debug.debugBuild = value; } }

        /// <summary>The state an Animator is playing.</summary>
        public static string Playing(Animator animator) { return animator.state; }

        /// <summary>Forgets every object, scene, prefab, input and preference.</summary>
        public static void Reset()
        {
            // Forgotten objects are gone, as in a new run: they equal null (singletons made again see none).
            foreach (GameObject go in World.objects) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
            World.objects.Clear();
            World.pendingDestroy.Clear();
            World.toWake.Clear();
            World.building = false;
            World.pendingLevel = null;
            builders.Clear();
            sceneNames.Clear();
            resources.Clear();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Open(null);
            Debug.debugBuild = false;
            Application.loadedLevelName = "";
            Physics2D.Reset();
            EventSystems.EventSystem.current = null;
            Camera.main = null;
        }
    }
}
