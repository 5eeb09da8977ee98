// Stand-in for Unity's 2D physics, plain: bodies fall with gravity and move by their velocity,
// colliders are axis-aligned boxes, queries filter by layer mask, overlapping boxes get the
// trigger and collision messages, and moving bodies are pushed out of solid boxes without a body.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public bool isKinematic { get; set; }
        public float mass { get; set; } = 1f;

        /// <summary>A force over one physics step: the velocity changes by force / mass times the step.</summary>
        public void AddForce(Vector2 force) { velocity += force / mass * Time.fixedDeltaTime; }
    }

    public class Collider2D : Behaviour
    {
        private static int _nextId;
        internal readonly int id = _nextId++;
        public bool isTrigger { get; set; }

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D body = t.GetComponent<Rigidbody2D>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        internal virtual Vector2 Center { get { return transform.position; } }
        internal virtual Vector2 Half { get { return Vector2.zero; } }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);
        internal override Vector2 Half
        {
            get { Vector3 s = transform.lossyScale; return new Vector2(size.x * Math.Abs(s.x), size.y * Math.Abs(s.y)) / 2f; }
        }
    }

    public sealed class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Rigidbody2D rigidbody { get { return collider.attachedRigidbody; } }
        public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        private const float Touch = 0.01f;
        private static readonly HashSet<(int, int)> _ignored = new HashSet<(int, int)>();
        private static Dictionary<(Collider2D, Collider2D), bool> _contacts = new Dictionary<(Collider2D, Collider2D), bool>();

        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);

        internal static void Reset() { _ignored.Clear(); _contacts.Clear(); gravity = new Vector2(0, -9.81f); }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) { _ignored.Add((layer1, layer2)); _ignored.Add((layer2, layer1)); }
            else { _ignored.Remove((layer1, layer2)); _ignored.Remove((layer2, layer1)); }
        }

        private static bool Ignored(Collider2D a, Collider2D b) { return _ignored.Contains((a.gameObject.layer, b.gameObject.layer)); }

        private static IEnumerable<T> Live<T>() where T : Component
        {
            foreach (GameObject go in Engine.objects.ToList())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (T c in go.GetComponents<T>())
                        if (!(c is Behaviour b) || b.enabled) yield return c;
        }

        private static IEnumerable<Collider2D> InMask(int layerMask)
        {
            return Live<Collider2D>().Where(c => ((1 << c.gameObject.layer) & layerMask) != 0);
        }

        private static float Overlap(float centerA, float halfA, float centerB, float halfB)
        {
            return Math.Min(centerA + halfA, centerB + halfB) - Math.Max(centerA - halfA, centerB - halfB);
        }

        private static float DistanceToBox(Vector2 p, Collider2D c)
        {
            Vector2 d = p - c.Center, h = c.Half;
            float dx = Math.Max(Math.Abs(d.x) - h.x, 0f), dy = Math.Max(Math.Abs(d.y) - h.y, 0f);
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = -1)
        {
            return InMask(layerMask).Where(c => DistanceToBox(point, c) <= radius).ToArray();
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = -1)
        {
            return OverlapCircleAll(point, radius, layerMask).OrderBy(c => DistanceToBox(point, c)).FirstOrDefault();
        }

        /// <summary>The hit nearest the start; a box that holds the start is hit at once.</summary>
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = -1)
        {
            return Cast(start, end, 0f, layerMask);
        }

        /// <summary>A zero distance is an overlap test at the origin.</summary>
        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask = -1)
        {
            return Cast(origin, origin + direction.normalized * distance, radius, layerMask);
        }

        private static RaycastHit2D Cast(Vector2 start, Vector2 end, float radius, int layerMask)
        {
            var best = new RaycastHit2D();
            float bestT = float.MaxValue;
            Vector2 d = end - start;
            foreach (Collider2D c in InMask(layerMask))
            {
                Vector2 min = c.Center - c.Half, max = c.Center + c.Half;
                float enter = 0f, exit = 1f;
                // The box is widened by the radius along each axis, so a circle passing near a
                // corner hits a square corner, where Unity's circle would slip past the rounded
                // one.
                bool hit = Slab(start.x, d.x, min.x - radius, max.x + radius, ref enter, ref exit)
                        && Slab(start.y, d.y, min.y - radius, max.y + radius, ref enter, ref exit);
                if (hit && enter < bestT)
                {
                    bestT = enter;
                    best = new RaycastHit2D { collider = c };
                }
            }
            return best;
        }

        private static bool Slab(float start, float delta, float min, float max, ref float enter, ref float exit)
        {
            if (Math.Abs(delta) < 1e-9f) return start >= min && start <= max;
            float t1 = (min - start) / delta, t2 = (max - start) / delta;
            enter = Math.Max(enter, Math.Min(t1, t2));
            exit = Math.Min(exit, Math.Max(t1, t2));
            return enter <= exit;
        }

        // ---- the physics step ----

        internal static void Step(float dt)
        {
            // Parents first: a kinematic body is carried by its parents' moves, while a dynamic one
            // moves from its own world position, as the simulation owns its pose.
            var bodies = Live<Rigidbody2D>().OrderBy(b => Depth(b.transform)).ToList();
            var before = bodies.ToDictionary(b => b, b => b.transform.position);
            foreach (Rigidbody2D body in bodies)
            {
                if (!body.isKinematic) body.velocity += gravity * body.gravityScale * dt;
                body.transform.position = (body.isKinematic ? body.transform.position : before[body]) + (Vector3)(body.velocity * dt);
            }

            var colliders = Live<Collider2D>().ToList();
            // Only dynamic bodies are pushed, and only out of solid colliders that have no body.
            // Colliders on two bodies pass through each other here, where Unity's solver would
            // keep them apart.
            foreach (Rigidbody2D body in bodies.Where(b => !b.isKinematic))
                foreach (Collider2D mine in colliders.Where(c => !c.isTrigger && c.attachedRigidbody == body))
                    foreach (Collider2D solid in colliders.Where(c => !c.isTrigger && c.attachedRigidbody == null && !Ignored(mine, c)))
                        PushOut(body, mine, solid, (Vector2)(body.transform.position - before[body]));

            var now = new Dictionary<(Collider2D, Collider2D), bool>();
            foreach (Collider2D a in colliders)
                foreach (Collider2D b in colliders)
                {
                    if (a.id >= b.id || Ignored(a, b)) continue;
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || ra == rb) continue;
                    // As in Unity, solid contacts need a body that is not kinematic.
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic)) continue;
                    if (Overlap(a.Center.x, a.Half.x, b.Center.x, b.Half.x) >= -Touch
                        && Overlap(a.Center.y, a.Half.y, b.Center.y, b.Half.y) >= -Touch)
                        now[(a, b)] = trigger;
                }

            var previous = _contacts;
            _contacts = now;
            foreach (var pair in now)
            {
                bool wasTouching = previous.ContainsKey(pair.Key);
                // A solid contact sends OnCollisionEnter2D once and nothing while it lasts. Unity
                // also sends OnCollisionStay2D on each step that the contact stays.
                if (pair.Value) Notify(pair.Key, wasTouching ? "OnTriggerStay2D" : "OnTriggerEnter2D", true);
                else if (!wasTouching) Notify(pair.Key, "OnCollisionEnter2D", false);
            }
            foreach (var pair in previous)
                if (!now.ContainsKey(pair.Key))
                    Notify(pair.Key, pair.Value ? "OnTriggerExit2D" : "OnCollisionExit2D", pair.Value);
        }

        private static int Depth(Transform t) { return t.parent == null ? 0 : 1 + Depth(t.parent); }

        private static void PushOut(Rigidbody2D body, Collider2D mine, Collider2D solid, Vector2 moved)
        {
            Vector2 a = mine.Center, ha = mine.Half, b = solid.Center, hb = solid.Half;
            float ox = Overlap(a.x, ha.x, b.x, hb.x), oy = Overlap(a.y, ha.y, b.y, hb.y);
            if (ox <= 0 || oy <= 0) return;
            // The axis it came in on: where it already overlapped before this step's move, the
            // other axis; otherwise the shorter one.
            bool alongY = Overlap(a.x - moved.x, ha.x, b.x, hb.x) > 0 ? true
                        : Overlap(a.y - moved.y, ha.y, b.y, hb.y) > 0 ? false : oy < ox;
            Vector2 v = body.velocity;
            if (alongY)
            {
                float dir = a.y >= b.y ? 1f : -1f;
                body.transform.position += new Vector3(0, dir * oy, 0);
                // Only the part of the velocity heading into the box is cleared and the rest is
                // kept, so there is no friction or bounce, unlike Unity's solver, which applies
                // the friction and bounciness of the colliders' physics materials.
                if (v.y * dir < 0) body.velocity = new Vector2(v.x, 0);
            }
            else
            {
                float dir = a.x >= b.x ? 1f : -1f;
                body.transform.position += new Vector3(dir * ox, 0, 0);
                if (v.x * dir < 0) body.velocity = new Vector2(0, v.y);
            }
        }

        private static void Notify((Collider2D, Collider2D) pair, string message, bool trigger)
        {
            Send(pair.Item1, pair.Item2, message, trigger);
            Send(pair.Item2, pair.Item1, message, trigger);
        }

        private static void Send(Collider2D to, Collider2D other, string message, bool trigger)
        {
            if (to.destroyed || other.destroyed && message.EndsWith("Enter2D")) return;
            object arg = trigger ? (object)other : new Collision2D { collider = other };
            var targets = new List<GameObject> { to.gameObject };
            Rigidbody2D body = to.attachedRigidbody;
            if (body != null && body.gameObject != to.gameObject) targets.Add(body.gameObject);
            foreach (GameObject go in targets)
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                        if (!mb.destroyed) Engine.Call(mb, message, arg, true);
        }
    }
}
