// Engine stand-in: Time, Input, Application, PlayerPrefs, Resources, Debug and the plain asset types.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float timeSinceLevelLoad { get; private set; }
        public static float timeScale { get { return scale; } set { scale = value; } }

        internal static void Advance(float dt)
        {
            deltaTime = dt * scale;
            time += deltaTime;
            timeSinceLevelLoad += deltaTime;
        }
        internal static void LevelLoaded() { timeSinceLevelLoad = 0; }
        internal static void Reset() { scale = 1; time = deltaTime = timeSinceLevelLoad = 0; }
    }

    /// <summary>Buttons, keys and axes as the host sets them for the next frame.</summary>
    public static class Input
    {
        static readonly HashSet<string> down = new HashSet<string>(), up = new HashSet<string>();
        static readonly HashSet<string> nextDown = new HashSet<string>(), nextUp = new HashSet<string>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        internal static void Press(string name) { nextDown.Add(name); }
        internal static void Release(string name) { nextUp.Add(name); }
        /// <summary>Called as a frame begins: what was pressed or released since shows in this frame.</summary>
        internal static void BeginFrame()
        {
            down.Clear(); up.Clear();
            down.UnionWith(nextDown); up.UnionWith(nextUp);
            nextDown.Clear(); nextUp.Clear();
        }
        internal static void Reset() { down.Clear(); up.Clear(); nextDown.Clear(); nextUp.Clear(); axes.Clear(); }

        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0; }
        /// <summary>
        /// GetAxis in this stub returns the value the host stored, unsmoothed. So GetAxisRaw
        /// returns the same number, whereas Unity smooths GetAxis and not GetAxisRaw.
        /// </summary>
        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
        public static bool GetButtonDown(string buttonName) { return down.Contains(buttonName); }
        public static bool GetButtonUp(string buttonName) { return up.Contains(buttonName); }
        public static bool GetKeyDown(string name) { return down.Contains(name); }
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; } = "";
        /// <summary>Loads at the end of this frame (Host.RegisterScene builds it).</summary>
        public static void LoadLevel(string name) { World.pendingLevel = name; }
    }

    public static class Debug
    {
        internal static bool debugBuild;
        public static bool isDebugBuild { get { return debugBuild; } }
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    /// <summary>Kept in the file the host sets (so a save outlives a run), else in memory.</summary>
    public static class PlayerPrefs
    {
        class Data { public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>(); public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>(); public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>(); }
        static Data data = new Data();
        static string file;

        internal static void Open(string path)
        {
            file = path;
            data = path != null && File.Exists(path) ? JsonSerializer.Deserialize<Data>(File.ReadAllText(path)) : new Data();
        }
        public static void Save() { if (file != null) File.WriteAllText(file, JsonSerializer.Serialize(data)); }

        public static bool HasKey(string key) { return data.ints.ContainsKey(key) || data.strings.ContainsKey(key) || data.floats.ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0) { return data.ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return data.strings.TryGetValue(key, out string v) ? v : defaultValue; }
        /// <summary>
        /// Each Set writes the whole file straight away in this stub. Unity keeps PlayerPrefs
        /// changes in memory until Save or quit.
        /// </summary>
        public static void SetInt(string key, int value) { Clear(key); data.ints[key] = value; Save(); }
        public static void SetString(string key, string value) { Clear(key); data.strings[key] = value; Save(); }
        static void Clear(string key) { data.ints.Remove(key); data.strings.Remove(key); data.floats.Remove(key); }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
        public byte[] bytes { get; internal set; }
    }
    /// <summary>Art: a named blank placeholder.</summary>
    public class Texture : Object { }
    public class Sprite : Object { }
    /// <summary>Sound: a named placeholder.</summary>
    public class AudioClip : Object { }

    /// <summary>Reads the Resources/ folder shipped beside the built game, and the host's registered prefabs.</summary>
    public static class Resources
    {
        static readonly string[] TextKinds = { ".xml", ".txt", ".json", ".csv", ".bytes" };
        public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type type)
        {
            if (Host.resources.TryGetValue(path, out Object prefab)) return type.IsInstanceOfType(prefab) ? prefab : (prefab as GameObject)?.GetComponent(type);
            string dir = Path.Combine(Folder, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir).FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), Path.GetFileName(path), StringComparison.OrdinalIgnoreCase));
            return file == null ? null : FromFile(file, type);
        }

        public static Object[] LoadAll(string path, Type type)
        {
            string dir = Path.Combine(Folder, path);
            var found = Directory.Exists(dir) ? Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal).Select(f => FromFile(f, type)).Where(o => o != null).ToList() : new List<Object>();
            Array arr = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
            return (Object[])arr;
        }

        static Object FromFile(string file, Type type)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            bool isText = TextKinds.Contains(Path.GetExtension(file).ToLowerInvariant());
            if (isText && type.IsAssignableFrom(typeof(TextAsset)))
                return new TextAsset { name = name, text = File.ReadAllText(file), bytes = File.ReadAllBytes(file) };
            if (isText) return null;
            if (type == typeof(Object) || type == typeof(Sprite)) return new Sprite { name = name };
            if (typeof(Texture).IsAssignableFrom(type) || type == typeof(AudioClip)) { Object o = (Object)Activator.CreateInstance(type); o.name = name; return o; }
            return null;
        }
    }
}
