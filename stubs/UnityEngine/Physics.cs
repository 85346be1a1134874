// Engine stand-in: 2D boxes, raycasts against them and trigger messages between them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        /// <summary>position + offset x scale, size x |scale|, as an axis-aligned box.</summary>
        internal Bounds WorldBox()
        {
            Vector3 s = transform.lossyScale, p = transform.position;
            Vector3 c = new Vector3(p.x + offset.x * s.x, p.y + offset.y * s.y, p.z);
            // The box ignores the transform's rotation, so it stays axis-aligned, whereas Unity
            // turns a BoxCollider2D with its object.
            return new Bounds(c, new Vector3(size.x * Mathf.Abs(s.x), size.y * Mathf.Abs(s.y), 0));
        }
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 extents { get { return size / 2; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }
        /// <summary>Closer than gap counts: colliders nearer than their two contact offsets are in contact.</summary>
        internal bool Overlaps(Bounds o, float gap = 0) { return min.x < o.max.x + gap && o.min.x < max.x + gap && min.y < o.max.y + gap && o.min.y < max.y + gap; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
    }

    public struct LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int> { { "Default", 0 } };
        public int value;
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
        /// <summary>Each name gets its own stable layer number.</summary>
        public static int NameToLayer(string layerName)
        {
            // An unknown name gets a new number here, starting at 8 for the first one (one entry
            // plus 7), while Unity returns -1 for a layer name that is not defined.
            if (!layers.TryGetValue(layerName, out int n)) layers[layerName] = n = layers.Count + 7;
            return n;
        }
    }

    public static class Physics2D
    {
        /// <summary>The engine's default contact offset: boxes that touch are in contact.</summary>
        const float ContactOffset = 0.01f;
        static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        static List<BoxCollider2D> Colliders()
        {
            return World.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<BoxCollider2D>()).Where(c => c.enabled).ToList();
        }

        /// <summary>The nearest box in the mask along the ray; a box holding the origin is hit at 0.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 d = direction.normalized;
            RaycastHit2D best = new RaycastHit2D();
            float bestT = float.PositiveInfinity;
            foreach (BoxCollider2D c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Bounds b = c.WorldBox();
                float tMin = 0, tMax = distance;
                if (!Slab(origin.x, d.x, b.min.x, b.max.x, ref tMin, ref tMax) || !Slab(origin.y, d.y, b.min.y, b.max.y, ref tMin, ref tMax)) continue;
                if (tMin < bestT) { bestT = tMin; best = new RaycastHit2D { collider = c, distance = tMin }; }
            }
            return best;
        }

        static bool Slab(float o, float d, float min, float max, ref float tMin, ref float tMax)
        {
            if (Mathf.Abs(d) < 1e-8f) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
            tMin = Mathf.Max(tMin, t1); tMax = Mathf.Min(tMax, t2);
            return tMin <= tMax;
        }

        /// <summary>Each frame: enter, stay and exit messages for every overlapping pair with a trigger.</summary>
        internal static void Step()
        {
            var all = Colliders();
            var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            var boxes = all.ToDictionary(c => c, c => c.WorldBox());
            // No Rigidbody2D is needed for these messages here, while Unity sends trigger messages
            // only when at least one collider of the pair has one.
            foreach (BoxCollider2D t in all.Where(c => c.isTrigger))
                foreach (BoxCollider2D o in all)
                {
                    if (o == t || o.gameObject == t.gameObject || (o.isTrigger && o.GetHashCode() < t.GetHashCode())) continue;
                    if (boxes[t].Overlaps(boxes[o], 2 * ContactOffset)) now.Add((t, o));
                }
            foreach (var pair in now) Send(pair, touching.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToList()) Send(pair, "OnTriggerExit2D");
            touching = now;
        }

        static void Send((BoxCollider2D a, BoxCollider2D b) pair, string message)
        {
            if (pair.a != null && pair.b != null) foreach (MonoBehaviour m in pair.a.gameObject.components.OfType<MonoBehaviour>().ToList()) m.Send(message, pair.b);
            if (pair.a != null && pair.b != null) foreach (MonoBehaviour m in pair.b.gameObject.components.OfType<MonoBehaviour>().ToList()) m.Send(message, pair.a);
        }

        internal static void Reset() { touching.Clear(); }
    }
}
