// Stand-in for Unity's Physics: raycasts and a plain fixed step (integration, overlaps, trigger/collision messages).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        /// <summary>
        /// Fixed here; Unity's Physics.gravity defaults to the same value but can be set.
        /// </summary>
        internal static readonly Vector3 Gravity = new Vector3(0, -9.81f, 0);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            bool any = false;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (!c.RaycastShape(ray, maxDistance, out float d, out Vector3 n)) continue;
                if (any && d >= hitInfo.distance) continue;
                any = true;
                hitInfo = new RaycastHit { distance = d, normal = n };
            }
            return any;
        }
    }

    /// <summary>The simulation run once per fixed step (EngineHost.FixedStepHooks).</summary>
    internal static class PhysicsWorld
    {
        /// <summary>Two colliders in either order.</summary>
        readonly struct Pair : System.IEquatable<Pair>
        {
            public readonly Collider A, B;
            public Pair(Collider a, Collider b) { A = a; B = b; }
            public bool Equals(Pair o)
            {
                return (ReferenceEquals(A, o.A) && ReferenceEquals(B, o.B)) || (ReferenceEquals(A, o.B) && ReferenceEquals(B, o.A));
            }
            public override bool Equals(object obj) { return obj is Pair p && Equals(p); }
            public override int GetHashCode()
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(A) ^ System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(B);
            }
        }

        /// <summary>An overlap this step; Normal points from B towards A.</summary>
        struct Contact
        {
            public Collider A, B;
            public Rigidbody BodyA, BodyB;
            public bool Trigger;
            public Vector3 Normal, Point;
            public float Depth;
        }

        // Pairs touching after the last step, and whether each is a trigger pair.
        static Dictionary<Pair, bool> touching = new Dictionary<Pair, bool>();

        internal static void Clear()
        {
            touching.Clear();
        }

        internal static void Step(float dt)
        {
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
                if (rb != null) rb.Integrate(dt);

            var cols = new List<Collider>();
            var bodies = new List<Rigidbody>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.Live) continue;
                cols.Add(c);
                bodies.Add(c.attachedRigidbody);
            }

            var contacts = new List<Contact>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    if (ra == null && rb == null) continue;        // static against static
                    if (ReferenceEquals(ra, rb)) continue;         // parts of one body
                    bool trigger = cols[i].isTrigger || cols[j].isTrigger;
                    if (!trigger && !Dynamic(ra) && !Dynamic(rb)) continue;
                    if (!Overlap(cols[i], cols[j], out Vector3 n, out float depth, out Vector3 p)) continue;
                    contacts.Add(new Contact { A = cols[i], B = cols[j], BodyA = ra, BodyB = rb, Trigger = trigger, Normal = n, Depth = depth, Point = p });
                }

            // Solid contacts: note what each side sees, then push apart and drop the closing speed.
            var collisions = new List<(Collision forA, Collision forB, bool enter)>();
            var now = new Dictionary<Pair, bool>();
            foreach (Contact c in contacts)
            {
                var key = new Pair(c.A, c.B);
                now[key] = c.Trigger;
                if (c.Trigger) continue;
                Vector3 va = c.BodyA != null ? c.BodyA.velocity : Vector3.zero;
                Vector3 vb = c.BodyB != null ? c.BodyB.velocity : Vector3.zero;
                collisions.Add((new Collision(c.B, va - vb, new ContactPoint(c.Point, c.Normal)),
                                new Collision(c.A, vb - va, new ContactPoint(c.Point, -c.Normal)),
                                !touching.ContainsKey(key)));
                Resolve(c);
            }

            var previous = touching;
            touching = now;

            foreach (Contact c in contacts)
                if (c.Trigger && !previous.ContainsKey(new Pair(c.A, c.B)))
                    SendBoth(c.A, c.B, "OnTriggerEnter");
            foreach (var entry in previous)
                if (entry.Value && !now.ContainsKey(entry.Key) && entry.Key.A.Live && entry.Key.B.Live)
                    SendBoth(entry.Key.A, entry.Key.B, "OnTriggerExit");   // parted; a side that went away is dropped silently
            // Only Enter and Stay are sent for solid contacts, and only Enter and Exit for
            // triggers; Unity also sends OnCollisionExit and OnTriggerStay.
            foreach (var (forA, forB, enter) in collisions)
            {
                string message = enter ? "OnCollisionEnter" : "OnCollisionStay";
                Send(forB.collider, message, forA);
                Send(forA.collider, message, forB);
            }
        }

        static bool Dynamic(Rigidbody rb) { return rb != null && !rb.isKinematic; }

        /// <summary>
        /// Ignores physics materials: unlike Unity, no friction or bounce is applied, only this
        /// separation.
        /// </summary>
        static void Resolve(Contact c)
        {
            bool da = Dynamic(c.BodyA), db = Dynamic(c.BodyB);
            float shareA = da && db ? 0.5f : da ? 1f : 0f;
            if (da)
            {
                c.BodyA.transform.position = c.BodyA.transform.position + c.Normal * (c.Depth * shareA);
                float vn = Vector3.Dot(c.BodyA.velocity, c.Normal);
                if (vn < 0) c.BodyA.velocity = c.BodyA.velocity - c.Normal * vn;
            }
            if (db)
            {
                c.BodyB.transform.position = c.BodyB.transform.position - c.Normal * (c.Depth * (1f - shareA));
                float vn = Vector3.Dot(c.BodyB.velocity, c.Normal);
                if (vn > 0) c.BodyB.velocity = c.BodyB.velocity - c.Normal * vn;
            }
        }

        static void SendBoth(Collider a, Collider b, string message)
        {
            Send(a, message, b);
            Send(b, message, a);
        }

        /// <summary>To the collider's object and, when the collider sits on a child, to its Rigidbody's object too.</summary>
        static void Send(Collider receiver, string message, object arg)
        {
            if (receiver == null) return;
            GameObject own = receiver.gameObject;
            Rigidbody rb = receiver.attachedRigidbody;
            GameObject bodyObject = rb != null ? rb.gameObject : null;
            if (own != null && own.activeInHierarchy)
                EngineHost.Send(own, message, new[] { arg }, true);
            if (bodyObject != null && !ReferenceEquals(bodyObject, own) && bodyObject.activeInHierarchy)
                EngineHost.Send(bodyObject, message, new[] { arg }, true);
        }

        /// <summary>Whether a and b overlap; normal points from b towards a, depth is how far to push a out.</summary>
        static bool Overlap(Collider a, Collider b, out Vector3 normal, out float depth, out Vector3 point)
        {
            normal = Vector3.zero; depth = 0; point = Vector3.zero;
            if (a is SphereCollider sa && b is SphereCollider sb)
            {
                Vector3 d = sa.WorldCenter - sb.WorldCenter;
                float dist = d.magnitude, reach = sa.radius + sb.radius;
                if (dist >= reach) return false;
                normal = dist > 1e-6f ? d * (1f / dist) : Vector3.up;
                depth = reach - dist;
                point = sb.WorldCenter + normal * (sb.radius - depth * 0.5f);
                return true;
            }
            if (a is SphereCollider s && b is BoxCollider box)
                return SphereBox(s, box, out normal, out depth, out point);
            if (a is BoxCollider box2 && b is SphereCollider s2)
            {
                bool hit = SphereBox(s2, box2, out normal, out depth, out point);
                normal = -normal;
                return hit;
            }
            if (a is BoxCollider ba && b is BoxCollider bb)
            {
                Vector3 minA = ba.Min, maxA = ba.Max, minB = bb.Min, maxB = bb.Max;
                int axis = -1;
                for (int i = 0; i < 3; i++)
                {
                    float o = System.Math.Min(Axis.Get(maxA, i), Axis.Get(maxB, i)) - System.Math.Max(Axis.Get(minA, i), Axis.Get(minB, i));
                    if (o <= 0) return false;
                    if (axis < 0 || o < depth) { depth = o; axis = i; }
                }
                float sign = Axis.Get(ba.WorldCenter, axis) >= Axis.Get(bb.WorldCenter, axis) ? 1 : -1;
                normal = Axis.Unit(axis, sign);
                Vector3 lo = new Vector3(System.Math.Max(minA.x, minB.x), System.Math.Max(minA.y, minB.y), System.Math.Max(minA.z, minB.z));
                Vector3 hi = new Vector3(System.Math.Min(maxA.x, maxB.x), System.Math.Min(maxA.y, maxB.y), System.Math.Min(maxA.z, maxB.z));
                point = (lo + hi) * 0.5f;
                return true;
            }
            return false;
        }

        /// <summary>Sphere against box; normal points from the box towards the sphere.</summary>
        static bool SphereBox(SphereCollider s, BoxCollider box, out Vector3 normal, out float depth, out Vector3 point)
        {
            Vector3 c = s.WorldCenter, min = box.Min, max = box.Max;
            Vector3 q = Axis.Clamp(c, min, max);
            Vector3 d = c - q;
            float dist = d.magnitude;
            normal = Vector3.zero; depth = 0; point = q;
            if (dist > 1e-6f)
            {
                if (dist >= s.radius) return false;
                normal = d * (1f / dist);
                depth = s.radius - dist;
                return true;
            }
            // Centre inside the box: out through the nearest face.
            float best = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float toMin = Axis.Get(c, i) - Axis.Get(min, i), toMax = Axis.Get(max, i) - Axis.Get(c, i);
                if (toMin < best) { best = toMin; normal = Axis.Unit(i, -1); }
                if (toMax < best) { best = toMax; normal = Axis.Unit(i, 1); }
            }
            depth = best + s.radius;
            point = c + normal * best;
            return true;
        }
    }
}
