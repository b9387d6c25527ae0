// Stand-in for UnityEngine.Physics2D and the 2D colliders (Unity engine): ray picking of axis-aligned boxes, and
// trigger enter/exit between overlapping colliders when one side has a Rigidbody2D.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        internal virtual Vector2 LocalSize
        {
            // Any collider type other than BoxCollider2D counts as a unit box here, while Unity's
            // colliders use their own shapes, such as circles.
            get { return Vector2.one; }
        }

        internal bool Live
        {
            get { return !Destroyed && enabled && gameObject.activeInHierarchy; }
        }

        /// <summary>World bounds in x/y: size scaled by the lossy scale, centred on the world position.</summary>
        internal void Bounds(out float minX, out float minY, out float maxX, out float maxY)
        {
            // Rotation is ignored and the box has no offset, whereas a Unity BoxCollider2D turns
            // with its transform.
            var s = transform.lossyScale;
            var p = transform.position;
            float hx = System.Math.Abs(LocalSize.x * s.x) / 2f, hy = System.Math.Abs(LocalSize.y * s.y) / 2f;
            minX = p.x - hx;
            maxX = p.x + hx;
            minY = p.y - hy;
            maxY = p.y + hy;
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override Vector2 LocalSize
        {
            get { return size; }
        }
    }

    /// <summary>
    /// Empty here, so nothing is moved or falls, while a dynamic Unity Rigidbody2D is simulated
    /// under gravity; only its presence matters, for triggers.
    /// </summary>
    public sealed class Rigidbody2D : Component
    {
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }

        public Vector2 point { get; internal set; }

        public float distance { get; internal set; }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;

        private static readonly HashSet<(Collider2D, Collider2D)> Touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>Colliders whose box holds the ray's point on the collider's z plane, nearest (along the ray) first.</summary>
        public static int GetRayIntersectionNonAlloc(Ray ray, RaycastHit2D[] results, float distance, int layerMask)
        {
            var hits = new List<RaycastHit2D>();
            foreach (var c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                var z = c.transform.position.z;
                float t;
                if (ray.direction.z == 0f)
                {
                    continue;
                }
                t = (z - ray.origin.z) / ray.direction.z;
                if (t < 0f || t > distance)
                {
                    continue;
                }
                var p = ray.GetPoint(t);
                float minX, minY, maxX, maxY;
                c.Bounds(out minX, out minY, out maxX, out maxY);
                if (p.x >= minX && p.x <= maxX && p.y >= minY && p.y <= maxY)
                {
                    hits.Add(new RaycastHit2D { collider = c, point = p, distance = t });
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            var n = System.Math.Min(hits.Count, results.Length);
            for (var i = 0; i < n; i++)
            {
                results[i] = hits[i];
            }
            return n;
        }

        private static List<Collider2D> Colliders()
        {
            var list = new List<Collider2D>();
            foreach (var c in Lifecycle.AllComponents)
            {
                var col = c as Collider2D;
                if (col != null && col.Live)
                {
                    list.Add(col);
                }
            }
            return list;
        }

        private static bool Overlap(Collider2D a, Collider2D b)
        {
            float ax0, ay0, ax1, ay1, bx0, by0, bx1, by1;
            a.Bounds(out ax0, out ay0, out ax1, out ay1);
            b.Bounds(out bx0, out by0, out bx1, out by1);
            return ax0 < bx1 && bx0 < ax1 && ay0 < by1 && by0 < ay1;
        }

        /// <summary>Once per frame: OnTriggerEnter2D/OnTriggerExit2D on both sides of pairs that start or stop overlapping.</summary>
        internal static void StepTriggers()
        {
            var all = Colliders();
            var now = new HashSet<(Collider2D, Collider2D)>();
            foreach (var a in all)
            {
                if (a.GetComponentInParent<Rigidbody2D>() == null)
                {
                    continue;
                }
                foreach (var b in all)
                {
                    // Any overlapping pair counts as a trigger; Unity needs isTrigger on one of
                    // the colliders and otherwise sends collision messages.
                    if (a != b && a.gameObject != b.gameObject && Overlap(a, b))
                    {
                        now.Add(a.Order < b.Order ? (a, b) : (b, a));
                    }
                }
            }
            foreach (var pair in new List<(Collider2D, Collider2D)>(Touching))
            {
                if (!now.Contains(pair))
                {
                    Touching.Remove(pair);
                    Notify(pair.Item1, pair.Item2, Msg.OnTriggerExit2D);
                }
            }
            foreach (var pair in now)
            {
                if (Touching.Add(pair))
                {
                    Notify(pair.Item1, pair.Item2, Msg.OnTriggerEnter2D);
                }
            }
        }

        private static void Notify(Collider2D a, Collider2D b, Msg msg)
        {
            Send(a, b, msg);
            Send(b, a, msg);
        }

        private static void Send(Collider2D self, Collider2D other, Msg msg)
        {
            if (self.Destroyed || !self.gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (var c in self.gameObject.Components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb != null && !mb.Destroyed)
                {
                    Lifecycle.Send(mb, msg, other);
                }
            }
        }

        internal static void Clear()
        {
            Touching.Clear();
        }
    }
}
