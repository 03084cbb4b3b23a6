// Stand-in for the engine's script API: plain box physics (axis-aligned boxes, gravity, triggers, raycasts).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;

        internal virtual void Box(out Vector3 min, out Vector3 max) { min = max = transform.position; }

        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            Box(out var min, out var max);
            return new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
        }

        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; !ReferenceEquals(t, null); t = t.parentT)
                {
                    var rb = t.gameObject.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }
    }

    // World box: position + center * lossyScale, extents |size * lossyScale| / 2 (rotation ignored).
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        internal override void Box(out Vector3 min, out Vector3 max)
        {
            Vector3 s = transform.lossyScale, c = transform.position + Vector3.Scale(center, s);
            Vector3 e = Vector3.Scale(size, s);
            e = new Vector3(Math.Abs(e.x) / 2, Math.Abs(e.y) / 2, Math.Abs(e.z) / 2);
            min = c - e;
            max = c + e;
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public Vector3 velocity;
        public float drag;
        /// <summary>
        /// angularDrag is only stored, since nothing here rotates bodies, unlike Unity.
        /// </summary>
        public float angularDrag = 0.05f;
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
        public Collider collider { get; internal set; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>
        /// Gravity is fixed at -9.81 on y here; Unity lets it be changed through Physics.gravity.
        /// </summary>
        const float Gravity = -9.81f, Touch = 0.01f;
        static HashSet<(Collider, Collider)> triggers = new HashSet<(Collider, Collider)>();
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        class Item { public Collider c; public Rigidbody rb; public Vector3 min, max; }

        /// <summary>
        /// Only collider is filled in hitInfo, and there is no layer mask; Unity also fills point,
        /// normal and distance.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            if (d.sqrMagnitude == 0) return false;
            float best = maxDistance;
            Collider found = null;
            foreach (var it in Gather())
            {
                float t0 = 0f, t1 = float.MaxValue;
                bool miss = false, inside = true;
                for (int a = 0; a < 3 && !miss; a++)
                {
                    float o = Axis(origin, a), v = Axis(d, a), lo = Axis(it.min, a), hi = Axis(it.max, a);
                    if (o < lo || o > hi) inside = false;
                    if (Math.Abs(v) < 1e-9f) { if (o < lo || o > hi) miss = true; continue; }
                    float ta = (lo - o) / v, tb = (hi - o) / v;
                    if (ta > tb) (ta, tb) = (tb, ta);
                    t0 = Math.Max(t0, ta);
                    t1 = Math.Min(t1, tb);
                    if (t0 > t1) miss = true;
                }
                if (!miss && !inside && t0 <= best) { best = t0; found = it.c; }
            }
            hitInfo.collider = found;
            return found != null;
        }

        static float Axis(Vector3 v, int a) => a == 0 ? v.x : a == 1 ? v.y : v.z;

        static List<Item> Gather()
        {
            var items = new List<Item>();
            foreach (var g in Engine.objects)
                if (!g.destroyed && g.activeInHierarchy)
                    foreach (var c in g.components)
                        if (c is Collider col && !c.destroyed)
                        {
                            var it = new Item { c = col, rb = col.attachedRigidbody };
                            col.Box(out it.min, out it.max);
                            items.Add(it);
                        }
            return items;
        }

        static bool Overlap(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax, float tol) =>
            amin.x < bmax.x + tol && amax.x > bmin.x - tol && amin.y < bmax.y + tol && amax.y > bmin.y - tol &&
            amin.z < bmax.z + tol && amax.z > bmin.z - tol;

        internal static void Step(float dt)
        {
            // Falling bodies, lowest first: gravity, drag, move, then rest on top of a solid box.
            var bodies = new List<Rigidbody>();
            foreach (var g in Engine.objects)
                if (!g.destroyed && g.activeInHierarchy)
                    foreach (var c in g.components)
                        if (c is Rigidbody rb && !rb.destroyed && !rb.isKinematic) bodies.Add(rb);
            var items = Gather();
            // Bodies move and stop only vertically here; Unity's solver also pushes them apart
            // sideways and from below, and rotates them.
            foreach (var rb in bodies.OrderBy(b => b.transform.position.y))
            {
                var own = items.Where(i => i.rb == rb && !i.c.isTrigger).ToList();
                float bottom = own.Count > 0 ? own.Min(i => i.min.y) : 0f;
                if (rb.useGravity) rb.velocity = rb.velocity + new Vector3(0, Gravity * dt, 0);
                if (rb.drag > 0) rb.velocity = rb.velocity * (1f / (1f + rb.drag * dt));
                Vector3 move = rb.velocity * dt;
                rb.transform.position = rb.transform.position + move;
                foreach (var i in own) { i.min = i.min + move; i.max = i.max + move; }
                if (own.Count == 0) continue;
                float land = float.NegativeInfinity;
                foreach (var o in items)
                {
                    if (o.c.isTrigger || o.rb == rb) continue;
                    if (bottom >= o.max.y - 1e-3f && own.Any(i => Overlap(i.min, i.max, o.min, o.max, 0f)))
                        land = Math.Max(land, o.max.y);
                }
                if (land > float.NegativeInfinity && rb.velocity.y <= 0)
                {
                    float dy = land - own.Min(i => i.min.y);
                    rb.transform.position = rb.transform.position + new Vector3(0, dy, 0);
                    foreach (var i in own) { i.min.y += dy; i.max.y += dy; }
                    rb.velocity = Vector3.zero;
                }
            }

            var newContacts = new HashSet<(Collider, Collider)>();
            var newTriggers = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < items.Count; i++)
                for (int j = i + 1; j < items.Count; j++)
                {
                    Item a = items[i], b = items[j];
                    if (a.rb == null && b.rb == null || a.rb != null && a.rb == b.rb) continue;
                    var key = (a.c, b.c);
                    if (a.c.isTrigger || b.c.isTrigger)
                    {
                        if (!Overlap(a.min, a.max, b.min, b.max, 0f)) continue;
                        newTriggers.Add(key);
                        string msg = triggers.Contains(key) ? "OnTriggerStay" : "OnTriggerEnter";
                        Engine.Send(a.c.gameObject, msg, b.c);
                        Engine.Send(b.c.gameObject, msg, a.c);
                    }
                    else if ((a.rb != null && !a.rb.isKinematic || b.rb != null && !b.rb.isKinematic)
                             && Overlap(a.min, a.max, b.min, b.max, Touch))
                    {
                        newContacts.Add(key);
                        if (contacts.Contains(key)) continue;
                        // Only OnCollisionEnter is sent here; Unity also sends OnCollisionStay
                        // while touching and OnCollisionExit on separation.
                        Engine.Send(a.c.gameObject, "OnCollisionEnter", new Collision { gameObject = b.c.gameObject, collider = b.c });
                        Engine.Send(b.c.gameObject, "OnCollisionEnter", new Collision { gameObject = a.c.gameObject, collider = a.c });
                    }
                }
            foreach (var (a, b) in triggers)
                if (!newTriggers.Contains((a, b)) && a && b && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy)
                {
                    Engine.Send(a.gameObject, "OnTriggerExit", b);
                    Engine.Send(b.gameObject, "OnTriggerExit", a);
                }
            triggers = newTriggers;
            contacts = newContacts;
        }

        internal static void Reset()
        {
            triggers = new HashSet<(Collider, Collider)>();
            contacts = new HashSet<(Collider, Collider)>();
        }
    }
}
