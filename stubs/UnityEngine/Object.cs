// Engine stand-in: the object model (Object, GameObject, Component, Behaviour, MonoBehaviour).
// Written from the game's callers and the engine's documented behaviour; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }

    public class Object
    {
        internal bool destroyed;
        string objectName;

        public virtual string name { get { return objectName ?? GetType().Name; } set { objectName = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, position, rotation); }
        public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null); }

        /// <summary>Destroyed at the end of the frame.</summary>
        public static void Destroy(Object obj) { if (obj != null) World.pendingDestroy.Add(obj); }
        public static void DestroyImmediate(Object obj) { World.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // A child marks its whole root as kept here, while Unity applies DontDestroyOnLoad
            // only to root objects and logs a warning for any other.
            if (go != null) go.transform.root.gameObject.kept = true;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = World.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(c => type.IsInstanceOfType(c)).ToList();
            Array arr = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
            return (Object[])arr;
        }
        public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true, kept, isAsset;
        public int layer;

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            AttachComponent(new Transform());
            World.Register(this);
            foreach (Type t in types) AddComponent(t);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfFlag; } }
        public bool activeInHierarchy { get { return activeSelfFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        /// <summary>A prefab outside the scene, or inside one.</summary>
        internal bool IsAsset { get { return transform.root.gameObject.isAsset; } }

        public void SetActive(bool value)
        {
            if (value == activeSelfFlag) return;
            var before = transform.Subtree().ToDictionary(t => t.gameObject, t => t.gameObject.activeInHierarchy);
            activeSelfFlag = value;
            foreach (var pair in before)
                if (pair.Value != pair.Key.activeInHierarchy) pair.Key.ActivationChanged(!pair.Value);
        }

        internal void ActivationChanged(bool nowActive)
        {
            if (IsAsset || World.building) return;
            foreach (var b in components.OfType<Behaviour>().ToList())
            {
                if (nowActive) { b.Wake(); if (b.enabled) b.SendEnable(); }
                else if (b.enabled && b.awoken) b.Send("OnDisable");
            }
        }

        /// <summary>UI objects carry a RectTransform in place of the Transform.</summary>
        internal RectTransform UseRectTransform()
        {
            if (components[0] is RectTransform r) return r;
            Transform old = transform;
            r = new RectTransform { owner = this, localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale };
            components[0] = r;
            Transform parent = old.parent;
            if (parent != null) { int i = old.GetSiblingIndex(); parent.children[i] = r; r.ParentSilently = parent; }
            foreach (Transform c in old.children.ToList()) { c.ParentSilently = r; r.children.Add(c); }
            old.destroyed = true;
            return r;
        }

        internal Component AttachComponent(Component c)
        {
            c.owner = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) || type == typeof(Transform)) return type == typeof(RectTransform) ? UseRectTransform() : transform;
            if (type.Namespace == "UnityEngine.UI" || type == typeof(Canvas)) UseRectTransform();
            Component c = (Component)Activator.CreateInstance(type, true);
            Serializer.FillEmpty(c);
            AttachComponent(c);
            if (c is Behaviour b) World.Started(b);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c)); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return transform.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return transform.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Component : Object
    {
        internal GameObject owner;
        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public Component GetComponent(Type type) { return owner.GetComponent(type); }
        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }

        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return transform.Subtree().Where(t => includeInactive || t.gameObject.activeInHierarchy)
                .SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.components.OfType<T>().FirstOrDefault();
                if (found != null) return found;
            }
            return default(T);
        }
    }

    public class Behaviour : Component
    {
        bool enabledFlag = true;
        internal bool awoken, started;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (value == enabledFlag) return;
                enabledFlag = value;
                if (owner == null || !owner.activeInHierarchy || owner.IsAsset || !awoken) return;
                if (value) SendEnable(); else Send("OnDisable");
            }
        }
        internal bool EnabledSilently { set { enabledFlag = value; } }
        public bool isActiveAndEnabled { get { return enabledFlag && owner.activeInHierarchy; } }

        internal void Wake()
        {
            if (awoken) return;
            awoken = true;
            Send("Awake");
        }
        internal void SendEnable() { Send("OnEnable"); }
        internal virtual void Send(string message, params object[] args) { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<(string method, float due)> invokes = new List<(string, float)>();

        public static void print(object message) { Debug.Log(message); }

        public void Invoke(string methodName, float time) { invokes.Add((methodName, Time.time + time)); }

        internal override void Send(string message, params object[] args) { Messages.Call(this, message, args); }
    }

    /// <summary>Finds message methods (Awake, Update, OnTriggerEnter2D, ...) by name on a script's own type.</summary>
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name);
            return cache[(type, name)] = m;
        }

        internal static void Call(MonoBehaviour b, string name, object[] args)
        {
            MethodInfo m = Find(b.GetType(), name);
            if (m == null || b.destroyed) return;
            try { m.Invoke(b, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }
    }
}
