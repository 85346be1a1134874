// Engine stand-in: drawing, animation and sound components. They keep their state; nothing is
// drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] bool isEnabled = true;
        public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Whichever camera is found first is cached here, with no check for the MainCamera tag
        /// that Unity's Camera.main looks for.
        /// </summary>
        static Camera mainCamera;
        /// <summary>The first camera made, or the one the host sets.</summary>
        public static Camera main { get { return mainCamera != null ? mainCamera : mainCamera = Object.FindObjectOfType<Camera>(); } set { mainCamera = value; } }
        public float orthographicSize = 5;
    }

    public class ParticleSystem : Component
    {
        public float emissionRate;
    }

    public static class Shader
    {
        public static readonly Dictionary<string, object> globals = new Dictionary<string, object>();
        public static void SetGlobalFloat(string name, float value) { globals[name] = value; }
        public static void SetGlobalInt(string name, int value) { globals[name] = value; }
        public static void SetGlobalColor(string name, Color value) { globals[name] = value; }
        public static void SetGlobalVector(string name, Vector4 value) { globals[name] = value; }
        public static void SetGlobalTexture(string name, Texture value) { globals[name] = value; }
    }

    public static class Gizmos
    {
        public static Color color;
        /// <summary>
        /// This stub draws nothing, unlike Unity, which draws the box in the editor's view.
        /// </summary>
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }

    public class RuntimeAnimatorController : Object { }

    /// <summary>No clips: Play records the state now playing; animation events are called by the host.</summary>
    public class Animator : Behaviour
    {
        internal string state;
        float playTime;
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public float speed = 1;
        public RuntimeAnimatorController runtimeAnimatorController;

        public void Play(string stateName) { state = stateName; playTime = 0; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public void SetBool(string name, bool value) { bools[name] = value; }
        /// <summary>
        /// This is empty here, whereas Unity takes the animator out of playback mode.
        /// </summary>
        public void StopPlayback() { }
        public float GetTime() { return playTime; }
        public void SetTime(double time) { playTime = (float)time; }
    }

    /// <summary>Keeps what it plays.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1, panStereo;
        public bool loop, playOnAwake = true, isPlaying;
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
    }
}
