// Stand-in for UnityEngine's 2D physics (the engine is not available here), the plainest that the
// battle code runs on: each frame, after FixedUpdate, bodies move by their velocity, then colliders
// whose world boxes overlap raise OnTriggerEnter2D/OnTriggerExit2D on their objects' scripts when
// their layers collide (the project's layer collision table) and one of them is a trigger.
// Colliders on one body do not meet each other. No forces, no solid contacts.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Physics2D
    {
        // Unordered pairs of colliders, by reference.
        sealed class PairComparer : IEqualityComparer<(Collider2D, Collider2D)>
        {
            public bool Equals((Collider2D, Collider2D) a, (Collider2D, Collider2D) b)
            {
                return ReferenceEquals(a.Item1, b.Item1) && ReferenceEquals(a.Item2, b.Item2)
                    || ReferenceEquals(a.Item1, b.Item2) && ReferenceEquals(a.Item2, b.Item1);
            }

            public int GetHashCode((Collider2D, Collider2D) pair)
            {
                return RuntimeHelpers.GetHashCode(pair.Item1) ^ RuntimeHelpers.GetHashCode(pair.Item2);
            }
        }

        static readonly HashSet<(int, int)> s_ignored = new HashSet<(int, int)>();
        static HashSet<(Collider2D, Collider2D)> s_touching = new HashSet<(Collider2D, Collider2D)>(new PairComparer());

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            var key = (Math.Min(layer1, layer2), Math.Max(layer1, layer2));
            if (ignore) s_ignored.Add(key);
            else s_ignored.Remove(key);
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            return s_ignored.Contains((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));
        }

        // Every layer pair collides again and nothing touches (Engine.Reset).
        internal static void Reset()
        {
            s_ignored.Clear();
            s_touching.Clear();
        }

        // One physics step of dt seconds (scaled time).
        internal static void Simulate(float dt)
        {
            foreach (Component c in Engine.Components.ToArray())
            {
                var body = c as Rigidbody2D;
                if (body != null && !body.m_destroyed && Engine.IsLive(body.m_gameObject) && (body.velocity.x != 0f || body.velocity.y != 0f))
                {
                    body.transform.position += (Vector3)(body.velocity * dt);
                }
            }

            List<Collider2D> colliders = LiveColliders();
            var bodies = new Dictionary<Collider2D, Rigidbody2D>();
            foreach (Collider2D c in colliders) bodies[c] = c.GetComponentInParent<Rigidbody2D>();

            var touching = new HashSet<(Collider2D, Collider2D)>(new PairComparer());
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (!(a.isTrigger || b.isTrigger) || GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer)) continue;
                    if ((object)a.m_gameObject == b.m_gameObject || (object)bodies[a] != null && (object)bodies[a] == bodies[b]) continue;
                    if (Overlap(a, b)) touching.Add((a, b));
                }
            }

            HashSet<(Collider2D, Collider2D)> before = s_touching;
            s_touching = touching;
            foreach (var pair in before)
            {
                if (!touching.Contains(pair)) Notify(pair, "OnTriggerExit2D");
            }
            foreach (var pair in touching)
            {
                if (!before.Contains(pair)) Notify(pair, "OnTriggerEnter2D");
            }
        }

        internal static List<Collider2D> LiveColliders()
        {
            var list = new List<Collider2D>();
            foreach (Component c in Engine.Components)
            {
                var collider = c as Collider2D;
                if (collider != null && !collider.m_destroyed && collider.m_enabled && Engine.IsLive(collider.m_gameObject)) list.Add(collider);
            }
            return list;
        }

        // The world boxes overlap in x and y (edges touching count).
        internal static bool Overlap(Collider2D a, Collider2D b)
        {
            Bounds p = a.bounds, q = b.bounds;
            return Math.Abs(p.center.x - q.center.x) <= p.extents.x + q.extents.x
                && Math.Abs(p.center.y - q.center.y) <= p.extents.y + q.extents.y;
        }

        // Each side's scripts hear of the other (a side destroyed meanwhile hears nothing; one
        // deactivated still hears that the contact ended).
        static void Notify((Collider2D, Collider2D) pair, string message)
        {
            Send(pair.Item1, pair.Item2, message);
            Send(pair.Item2, pair.Item1, message);
        }

        static void Send(Collider2D to, Collider2D other, string message)
        {
            if (to.m_destroyed) return;
            foreach (Component c in to.m_gameObject.m_components.ToArray())
            {
                if (c is MonoBehaviour && !c.m_destroyed) Engine.Send(c, message, other);
            }
        }
    }

    public partial class Collider2D
    {
        // Live colliders overlapping this one that pass the filter, written to results; the count.
        public int OverlapCollider(ContactFilter2D contactFilter, Collider2D[] results)
        {
            int count = 0;
            foreach (Collider2D other in Physics2D.LiveColliders())
            {
                if (count == results.Length) break;
                if ((object)other == this || !contactFilter.useTriggers && other.isTrigger) continue;
                if (contactFilter.useLayerMask && (contactFilter.layerMask.value & (1 << other.gameObject.layer)) == 0) continue;
                if (Physics2D.Overlap(this, other)) results[count++] = other;
            }
            return count;
        }
    }
}
