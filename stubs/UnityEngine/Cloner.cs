// Engine stand-in: Instantiate's copy of a hierarchy and the serializer's empty defaults.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serializer
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>The fields the engine's serializer keeps: public or [SerializeField], not [NonSerialized].</summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly && !f.IsLiteral && Serializable(f.FieldType))
                        yield return f;
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (IsList(t)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsValueType && t.Namespace == "UnityEngine") || (t.IsSerializable && !t.IsGenericType && !t.IsInterface);
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
        static bool IsPlainClass(Type t) { return t.IsClass && t.IsSerializable && t != typeof(string) && !t.IsArray && !IsList(t) && !typeof(Object).IsAssignableFrom(t); }

        /// <summary>Arrays, lists, strings and [Serializable] classes start empty or new, never null.</summary>
        internal static void FillEmpty(object target)
        {
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                if (f.GetValue(target) != null) continue;
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(target, "");
                else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (IsList(t)) f.SetValue(target, Activator.CreateInstance(t));
                else if (IsPlainClass(t)) { object o = Activator.CreateInstance(t, true); FillEmpty(o); f.SetValue(target, o); }
            }
        }

        /// <summary>A copy of a serialized value: references into the copied hierarchy point at the copies.</summary>
        internal static object Copy(object value, Dictionary<Object, Object> map)
        {
            if (value == null) return null;
            Type t = value.GetType();
            if (value is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return value;
            if (t.IsArray)
            {
                Array src = (Array)value, dst = Array.CreateInstance(t.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++) dst.SetValue(Copy(src.GetValue(i), map), i);
                return dst;
            }
            if (IsList(t))
            {
                IList dst = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value) dst.Add(Copy(item, map));
                return dst;
            }
            object obj = Activator.CreateInstance(t, true);
            CopyFields(value, obj, map);
            return obj;
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType())) f.SetValue(to, Copy(f.GetValue(from), map));
        }
    }

    internal static class Cloner
    {
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
                Serializer.CopyFields(pair.Key, pair.Value, map);
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            foreach (Transform t in copy.transform.Subtree())
                foreach (Behaviour b in t.gameObject.components.OfType<Behaviour>().ToList()) World.Started(b);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name);
            go.activeSelfFlag = source.activeSelfFlag;
            go.layer = source.layer;
            map[source] = go;
            Transform st = source.transform;
            // Only sizeDelta is carried from a RectTransform in this stub. Unity's Instantiate
            // copies the whole RectTransform, including its anchors and pivot.
            if (st is RectTransform sr) go.UseRectTransform().sizeDelta = sr.sizeDelta;
            Transform gt = go.transform;
            map[st] = gt;
            if (parent != null) { gt.SetParent(parent, false); }
            gt.localPosition = st.localPosition;
            gt.localRotation = st.localRotation;
            gt.localScale = st.localScale;
            foreach (Component c in source.components.Skip(1))
            {
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)cc).EnabledSilently = b.enabled;
                go.AttachComponent(cc);
                map[c] = cc;
            }
            foreach (Transform child in st.children) CopyTree(child.gameObject, gt, map);
            return go;
        }
    }
}
