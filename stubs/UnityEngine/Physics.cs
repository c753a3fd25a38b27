// Stand-in for Unity's physics engine (UnityEngine.Physics): a plain step for spheres and boxes, triggers, contacts, raycasts. Own code, not Unity's.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
    }

    // What one side of a contact learns about the other side.
    public class Collision
    {
        public GameObject gameObject;
        public Collider collider;
        public Transform transform;
        public Rigidbody rigidbody;
        public Vector3 relativeVelocity;
        public ContactPoint[] contacts;
    }

    // A collider's world shape this step: a sphere (c, r) or an axis-aligned box (min, max).
    internal struct Shape
    {
        public bool sphere;
        public Vector3 c, min, max;
        public float r;
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        const float Tolerance = 0.02f;   // a resting ball stays in contact
        const float Friction = 0.6f;     // Coulomb limit of the friction impulse (Unity's default material)

        class Entry
        {
            public Collider col;
            public Rigidbody body;
            public Shape s;
        }

        class Pair
        {
            public Collider a, b;
            public Rigidbody ba, bb;
            public ContactPoint k;
            public bool seen;
        }

        static List<Pair> sContacts = new List<Pair>();
        static List<Pair> sTriggers = new List<Pair>();

        internal static void HostReset()
        {
            gravity = new Vector3(0f, -9.81f, 0f);
            sContacts.Clear();
            sTriggers.Clear();
        }

        // Enabled colliders on objects active in the hierarchy, in creation and component order.
        static List<Collider> Colliders(List<Rigidbody> bodies)
        {
            List<Collider> list = new List<Collider>();
            foreach (GameObject go in GameObject.Live)
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.Components)
                {
                    if (c.destroyed) continue;
                    Collider col = c as Collider;
                    if (col != null && col.enabled) list.Add(col);
                    if (bodies != null && c is Rigidbody) bodies.Add((Rigidbody)c);
                }
            }
            return list;
        }

        internal static void Step(float dt)
        {
            if (dt <= 0f) return;
            List<Rigidbody> bodies = new List<Rigidbody>();
            List<Collider> cols = Colliders(bodies);
            foreach (Rigidbody rb in bodies) rb.Integrate(dt);
            List<Entry> all = new List<Entry>();
            foreach (Collider col in cols)
            {
                all.Add(new Entry { col = col, body = col.attachedRigidbody, s = col.GetShape() });
            }

            List<Action> events = new List<Action>();
            List<Entry[]> solid = new List<Entry[]>();
            List<float> depths = new List<float>();
            foreach (Pair p in sContacts) p.seen = false;
            foreach (Pair p in sTriggers) p.seen = false;
            for (int i = 0; i < all.Count; i++)
            {
                if ((object)all[i].body == null) continue;
                for (int j = 0; j < all.Count; j++)
                {
                    Entry a = all[i], b = all[j];
                    if ((object)a.body == b.body || ((object)b.body != null && j < i)) continue;
                    bool trigger = a.col.isTrigger || b.col.isTrigger;
                    float tol = trigger ? 0f : Tolerance;
                    if (a.s.min.x > b.s.max.x + tol || b.s.min.x > a.s.max.x + tol || a.s.min.y > b.s.max.y + tol
                        || b.s.min.y > a.s.max.y + tol || a.s.min.z > b.s.max.z + tol || b.s.min.z > a.s.max.z + tol) continue;
                    Vector3 n, point;
                    float depth;
                    if (!Touch(a.s, b.s, tol, out n, out depth, out point)) continue;
                    if (trigger)
                    {
                        // Only OnTriggerEnter is sent from this stub. A pair that keeps
                        // overlapping sends nothing more, and a pair that separates is just
                        // dropped from sTriggers. Unity also sends OnTriggerStay on each step of
                        // the overlap and OnTriggerExit when the colliders part.
                        if (Track(sTriggers, a, b, new ContactPoint()) == null)
                        {
                            Collider ca = a.col, cb = b.col;
                            events.Add(() => Send(ca, a.body, "OnTriggerEnter", cb));
                            events.Add(() => Send(cb, b.body, "OnTriggerEnter", ca));
                        }
                        continue;
                    }
                    if ((a.body != null && !a.body.isKinematic) || (b.body != null && !b.body.isKinematic))
                    {
                        solid.Add(new Entry[] { a, b });
                        depths.Add(depth);
                    }
                }
            }
            // Deepest first, each contact measured again after the pushes before it: a ball crossing
            // the seam of two flat boxes is lifted by the one under it and never caught by the edge.
            int[] order = new int[solid.Count];
            for (int i = 0; i < order.Length; i++) order[i] = i;
            Array.Sort(order, (x, y) => depths[x] != depths[y] ? depths[y].CompareTo(depths[x]) : x.CompareTo(y));
            foreach (int i in order)
            {
                Entry a = solid[i][0], b = solid[i][1];
                Vector3 n, point;
                float depth;
                if (!Touch(a.s, b.s, Tolerance, out n, out depth, out point)) continue;
                Vector3 va = a.body != null ? a.body.velocity : Vector3.zero, vb = b.body != null ? b.body.velocity : Vector3.zero;
                Resolve(a, b, n, depth, all);
                ContactPoint k = new ContactPoint { point = point, normal = n };
                string msg = Track(sContacts, a, b, k) == null ? "OnCollisionEnter" : "OnCollisionStay";
                Collision forA = Make(b.col, b.body, vb - va, point, n), forB = Make(a.col, a.body, va - vb, point, -n);
                events.Add(() => Send(a.col, a.body, msg, forA));
                events.Add(() => Send(b.col, b.body, msg, forB));
            }
            foreach (Rigidbody rb in bodies) rb.ClampSpin();
            // Ended contacts report first, so a flag set on Stay reflects the contacts that remain.
            List<Action> exits = new List<Action>();
            for (int i = 0; i < sContacts.Count; i++)
            {
                Pair p = sContacts[i];
                if (p.seen) continue;
                Vector3 va = p.ba != null ? p.ba.velocity : Vector3.zero, vb = p.bb != null ? p.bb.velocity : Vector3.zero;
                Collision forA = Make(p.b, p.bb, vb - va, p.k.point, p.k.normal), forB = Make(p.a, p.ba, va - vb, p.k.point, -p.k.normal);
                exits.Add(() => Send(p.a, p.ba, "OnCollisionExit", forA));
                exits.Add(() => Send(p.b, p.bb, "OnCollisionExit", forB));
            }
            sContacts.RemoveAll(p => !p.seen);
            sTriggers.RemoveAll(p => !p.seen);
            foreach (Action e in exits) e();
            foreach (Action e in events) e();
        }

        // Marks the pair seen this step; returns its record if it was already touching, else null.
        static Pair Track(List<Pair> list, Entry a, Entry b, ContactPoint k)
        {
            foreach (Pair p in list)
            {
                if ((object)p.a == a.col && (object)p.b == b.col)
                {
                    p.seen = true;
                    p.k = k;
                    return p;
                }
            }
            list.Add(new Pair { a = a.col, b = b.col, ba = a.body, bb = b.body, k = k, seen = true });
            return null;
        }

        static Collision Make(Collider other, Rigidbody body, Vector3 rel, Vector3 point, Vector3 normal)
        {
            GameObject go = body != null && !body.destroyed ? body.gameObject : other.gameObject;
            return new Collision
            {
                gameObject = go, collider = other, transform = go.transform, rigidbody = body, relativeVelocity = rel,
                contacts = new[] { new ContactPoint { point = point, normal = normal } },
            };
        }

        // Unity sends the message to the collider's object and to its rigidbody's object.
        static void Send(Collider col, Rigidbody body, string method, object arg)
        {
            GameObject go = col.gameObject;
            if (!col.destroyed && go.activeInHierarchy) go.Dispatch(method, arg);
            if (body != null && !body.destroyed && body.gameObject != go && body.gameObject.activeInHierarchy)
            {
                body.gameObject.Dispatch(method, arg);
            }
        }

        // Pushes the bodies apart, removes the approaching velocity (no bounce), then friction cancels
        // the slip at the contact (up to the Coulomb limit), shared between velocity and spin: rolling.
        static void Resolve(Entry a, Entry b, Vector3 n, float depth, List<Entry> all)
        {
            bool dynA = a.body != null && !a.body.isKinematic, dynB = b.body != null && !b.body.isKinematic;
            float ia = dynA ? 1f / Math.Max(a.body.mass, 1e-4f) : 0f, ib = dynB ? 1f / Math.Max(b.body.mass, 1e-4f) : 0f;
            if (depth <= 0f) return;   // within tolerance only: still in contact, nothing to correct
            float s = depth / (ia + ib);
            if (dynA) Move(a.body, n * (s * ia), all);
            if (dynB) Move(b.body, n * (-s * ib), all);
            Vector3 va = a.body != null ? a.body.velocity : Vector3.zero, vb = b.body != null ? b.body.velocity : Vector3.zero;
            float vn = Vector3.Dot(va - vb, n);
            if (vn >= 0f) return;
            float jn = -vn / (ia + ib);
            if (dynA) a.body.velocity = va += n * (jn * ia);
            if (dynB) b.body.velocity = vb -= n * (jn * ib);

            bool sa = dynA && a.s.sphere, sb = dynB && b.s.sphere;
            Vector3 ra = n * -a.s.r, rb = n * b.s.r;
            Vector3 slip = va - vb;
            if (sa) slip += Vector3.Cross(a.body.angularVelocity, ra);
            if (sb) slip -= Vector3.Cross(b.body.angularVelocity, rb);
            slip -= n * Vector3.Dot(slip, n);
            float k = ia * (sa ? 3.5f : 1f) + ib * (sb ? 3.5f : 1f);
            if (slip.sqrMagnitude < 1e-12f) return;
            Vector3 J = slip * (-1f / k);
            float m = J.magnitude, limit = Friction * jn;
            if (m > limit) J *= limit / m;
            if (dynA) a.body.velocity += J * ia;
            if (dynB) b.body.velocity -= J * ib;
            if (sa) a.body.angularVelocity += Vector3.Cross(ra, J) * (ia * 2.5f / (a.s.r * a.s.r));
            if (sb) b.body.angularVelocity -= Vector3.Cross(rb, J) * (ib * 2.5f / (b.s.r * b.s.r));
        }

        static void Move(Rigidbody body, Vector3 d, List<Entry> all)
        {
            body.transform.position += d;
            foreach (Entry e in all)
            {
                if ((object)e.body == body) e.s = e.col.GetShape();
            }
        }

        static Vector3 Min(Vector3 a, Vector3 b) { return new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z)); }
        static Vector3 Max(Vector3 a, Vector3 b) { return new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z)); }
        static float At(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }
        static Vector3 Axis(int i, float s) { return i == 0 ? new Vector3(s, 0f, 0f) : i == 1 ? new Vector3(0f, s, 0f) : new Vector3(0f, 0f, s); }

        // Contact between two shapes within tol: n points from b toward a, depth > 0 when overlapping.
        static bool Touch(Shape a, Shape b, float tol, out Vector3 n, out float depth, out Vector3 point)
        {
            if (a.sphere && b.sphere)
            {
                Vector3 d = a.c - b.c;
                float dist = d.magnitude;
                n = dist > 1e-6f ? d / dist : Vector3.up;
                depth = a.r + b.r - dist;
                point = b.c + n * b.r;
                return depth >= -tol;
            }
            if (a.sphere || b.sphere)
            {
                bool hit = SphereBox(a.sphere ? a : b, a.sphere ? b : a, tol, out n, out depth, out point);
                if (!a.sphere) n = -n;
                return hit;
            }
            n = point = Vector3.zero;
            depth = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float lo = Math.Max(At(a.min, i), At(b.min, i)), hi = Math.Min(At(a.max, i), At(b.max, i));
                if (hi - lo < -tol) return false;
                if (hi - lo < depth)
                {
                    depth = hi - lo;
                    n = Axis(i, At(a.c, i) >= At(b.c, i) ? 1f : -1f);
                }
            }
            point = (Max(a.min, b.min) + Min(a.max, b.max)) * 0.5f;
            return true;
        }

        // n points from the box toward the sphere.
        static bool SphereBox(Shape s, Shape b, float tol, out Vector3 n, out float depth, out Vector3 point)
        {
            Vector3 q = Min(Max(s.c, b.min), b.max);
            Vector3 d = s.c - q;
            float dist = d.magnitude;
            if (dist > 1e-6f)
            {
                n = d / dist;
                depth = s.r - dist;
                point = q;
                return depth >= -tol;
            }
            // Centre inside the box: out through the nearest face.
            float best = float.MaxValue;
            n = Vector3.up;
            for (int i = 0; i < 3; i++)
            {
                float lo = At(s.c, i) - At(b.min, i), hi = At(b.max, i) - At(s.c, i);
                if (lo < best) { best = lo; n = Axis(i, -1f); }
                if (hi < best) { best = hi; n = Axis(i, 1f); }
            }
            depth = s.r + best;
            point = s.c + n * best;
            return true;
        }

        /// <summary>
        /// The default layerMask of -1 tests every layer in this stub, while Unity's default,
        /// Physics.DefaultRaycastLayers, leaves out the Ignore Raycast layer.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -1)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            if (dir.sqrMagnitude < 0.5f) return false;
            bool found = false;
            foreach (Collider col in Colliders(null))
            {
                if ((layerMask & (1 << col.gameObject.layer)) == 0) continue;
                float t;
                Vector3 n;
                if (Hit(origin, dir, col.GetShape(), out t, out n) && t <= maxDistance && (!found || t < hitInfo.distance))
                {
                    found = true;
                    hitInfo = new RaycastHit { point = origin + dir * t, normal = n, distance = t, collider = col };
                }
            }
            return found;
        }

        // Ray against a shape; a ray starting inside the shape does not hit it.
        static bool Hit(Vector3 o, Vector3 d, Shape s, out float t, out Vector3 n)
        {
            t = 0f;
            n = Vector3.zero;
            if (s.sphere)
            {
                Vector3 oc = o - s.c;
                float b = Vector3.Dot(oc, d), c = Vector3.Dot(oc, oc) - s.r * s.r, disc = b * b - c;
                if (c < 0f || disc < 0f) return false;
                t = -b - (float)Math.Sqrt(disc);
                n = (o + d * t - s.c).normalized;
                return t >= 0f;
            }
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float oi = At(o, i), di = At(d, i), lo = At(s.min, i), hi = At(s.max, i);
                if (di == 0f)
                {
                    if (oi < lo || oi > hi) return false;
                    continue;
                }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
                if (t1 > tmin) { tmin = t1; n = Axis(i, di > 0f ? -1f : 1f); }
                tmax = Math.Min(tmax, t2);
            }
            t = tmin;
            return tmin >= 0f && tmin <= tmax;
        }
    }
}
