// Stand-in for the Unity engine's 2D physics: bodies gain velocity from gravity and forces and move
// by it, overlaps send the trigger and collision messages, and the queries src/ calls answer. There
// is no solver, no collision response and no joint constraint. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class PhysicsMaterial2D : Object
    {
        public float friction = 0.4f;
        public float bounciness;
    }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1;
        public float mass = 1;
        public PhysicsMaterial2D sharedMaterial;
        public bool sleeping;
        internal Vector2 force;
        internal float torque;

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }
        public float rotation { get { return transform.angle; } set { transform.angle = value; } }
        public void AddForce(Vector2 f) { force += f; sleeping = false; }
        public void AddTorque(float t) { torque += t; sleeping = false; }
        /// <summary>
        /// Sets the rotation at once, while Unity's MoveRotation applies it during the next physics
        /// step.
        /// </summary>
        public void MoveRotation(float angle) { rotation = angle; }
        public void Sleep() { sleeping = true; }
        public void WakeUp() { sleeping = false; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D rb = t.gameObject.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        internal override void Disabled() { Physics2D.EndContacts(this); }

        internal virtual Shape shape { get { return default(Shape); } }

        public int OverlapCollider(ContactFilter2D contactFilter, Collider2D[] results)
        {
            int count = 0;
            foreach (Collider2D c in Physics2D.Colliders())
                if (c != this && count < results.Length && Shape.Overlap(shape, c.shape)) results[count++] = c;
            return count;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal override Shape shape
        {
            get
            {
                SpriteRenderer sprite = GetComponent<SpriteRenderer>();
                // When a SpriteRenderer is present, its size replaces the collider's own size;
                // Unity's BoxCollider2D always uses its size property.
                Vector2 s = sprite != null ? sprite.size : size;
                Vector3 scale = transform.lossyScale;
                return new Shape { center = transform.position, angle = transform.angle, half = new Vector2(Math.Abs(s.x * scale.x) / 2, Math.Abs(s.y * scale.y) / 2) };
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Shape shape
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return new Shape { circle = true, center = transform.position, radius = radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y)) };
            }
        }
    }

    /// <summary>A collider's outline in world space: a rotated box or a circle.</summary>
    internal struct Shape
    {
        public bool circle;
        public Vector2 center;
        public Vector2 half;
        public float angle;
        public float radius;

        Vector2 Local(Vector2 p) { return Vector2.Rotate(p - center, -angle); }

        public float Distance(Vector2 p)
        {
            if (circle) return Math.Max(0, (p - center).magnitude - radius);
            Vector2 l = Local(p);
            return new Vector2(Math.Max(Math.Abs(l.x) - half.x, 0), Math.Max(Math.Abs(l.y) - half.y, 0)).magnitude;
        }

        public static bool Overlap(Shape a, Shape b)
        {
            if (a.circle) return b.Distance(a.center) <= a.radius;
            if (b.circle) return a.Distance(b.center) <= b.radius;
            Vector2 d = b.center - a.center;
            foreach (float angle in new[] { a.angle, a.angle + 90, b.angle, b.angle + 90 })
            {
                Vector2 n = Vector2.Rotate(new Vector2(1, 0), angle);
                if (Math.Abs(Dot(d, n)) > a.Extent(n) + b.Extent(n)) return false;
            }
            return true;
        }

        float Extent(Vector2 n)
        {
            return half.x * Math.Abs(Dot(Vector2.Rotate(new Vector2(1, 0), angle), n)) + half.y * Math.Abs(Dot(Vector2.Rotate(new Vector2(0, 1), angle), n));
        }

        static float Dot(Vector2 a, Vector2 b) { return a.x * b.x + a.y * b.y; }
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
    }

    public class FixedJoint2D : Joint2D { }

    public class HingeJoint2D : Joint2D { }

    public struct ContactFilter2D
    {
        public ContactFilter2D NoFilter() { return new ContactFilter2D(); }
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        /// <summary>
        /// Unlike Unity's RaycastHit2D, this has no conversion to bool and no point, normal or
        /// distance.
        /// </summary>
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        public static float defaultContactOffset = 0.01f;
        static HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>();
        static Dictionary<(Collider2D, Collider2D), bool> contacts = new Dictionary<(Collider2D, Collider2D), bool>();

        internal static void Clear() { ignored.Clear(); contacts.Clear(); }

        internal static List<Collider2D> Colliders() { return Engine.Live<Collider2D>().Where(c => c.enabled).ToList(); }

        static (Collider2D, Collider2D) Key(Collider2D a, Collider2D b) { return a.id < b.id ? (a, b) : (b, a); }

        public static void IgnoreCollision(Collider2D a, Collider2D b) { ignored.Add(Key(a, b)); }

        /// <summary>As src/ calls it, a zero-length ray: the collider under the point, nearest the camera first.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            // The direction is never read; Unity casts along it and can hit colliders away from
            // the origin.
            Collider2D hit = Colliders().Where(c => c.shape.Distance(origin) <= 0).OrderBy(c => c.transform.position.z).FirstOrDefault();
            return new RaycastHit2D { collider = hit };
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            return Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0 && c.shape.Distance(point) <= radius).ToArray();
        }

        static bool Moves(Rigidbody2D rb) { return rb != null && rb.bodyType == RigidbodyType2D.Dynamic; }

        /// <summary>One fixed step: move the dynamic bodies, then send the contact messages.</summary>
        internal static void Simulate(float dt)
        {
            var moves = new List<(Rigidbody2D rb, Vector3 position, float angle, int depth)>();
            foreach (Rigidbody2D rb in Engine.Live<Rigidbody2D>())
            {
                if (Moves(rb) && !rb.sleeping)
                {
                    float m = rb.mass > 0 ? rb.mass : 1;
                    rb.velocity += (gravity * rb.gravityScale + rb.force * (1 / m)) * dt;
                    // Inertia here comes from mass alone; Unity derives it from the shapes of the
                    // attached colliders.
                    rb.angularVelocity += rb.torque / (m / 6) * Mathf.Rad2Deg * dt;
                    Vector3 p = rb.transform.position;
                    int depth = 0;
                    for (Transform t = rb.transform.parent; t != null; t = t.parent) depth++;
                    moves.Add((rb, new Vector3(p.x + rb.velocity.x * dt, p.y + rb.velocity.y * dt, p.z), rb.transform.angle + rb.angularVelocity * dt, depth));
                }
                rb.force = new Vector2(0, 0);
                rb.torque = 0;
            }
            foreach (var move in moves.OrderBy(m => m.depth))
            {
                move.rb.transform.position = move.position;
                move.rb.transform.angle = move.angle;
            }

            List<Collider2D> colliders = Colliders();
            var now = new Dictionary<(Collider2D, Collider2D), bool>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    var key = Key(a, b);
                    if ((ra != null && ra == rb) || !(Moves(ra) || Moves(rb)) || ignored.Contains(key) || !Shape.Overlap(a.shape, b.shape)) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool fresh = !contacts.ContainsKey(key);
                    now[key] = trigger;
                    if (trigger)
                    {
                        if (fresh) Both(a, b, "OnTriggerEnter2D");
                        Both(a, b, "OnTriggerStay2D");
                    }
                    else if (fresh)
                    {
                        // Solid contacts get only the enter message: no OnCollisionStay2D or
                        // OnCollisionExit2D follows, unlike Unity, and Collision2D carries only
                        // the other object.
                        SendTo(a, "OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject });
                        SendTo(b, "OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject });
                    }
                }
            var ended = contacts.Where(c => !now.ContainsKey(c.Key)).ToList();
            contacts = now;
            foreach (var c in ended)
                if (c.Value) Both(c.Key.Item1, c.Key.Item2, "OnTriggerExit2D");
        }

        internal static void EndContacts(Collider2D collider)
        {
            foreach (var c in contacts.Where(c => c.Key.Item1 == collider || c.Key.Item2 == collider).ToList())
            {
                contacts.Remove(c.Key);
                if (c.Value) Both(c.Key.Item1, c.Key.Item2, "OnTriggerExit2D");
            }
        }

        static void Both(Collider2D a, Collider2D b, string message)
        {
            SendTo(a, message, b);
            SendTo(b, message, a);
        }

        static void SendTo(Collider2D c, string message, object argument)
        {
            if (c.destroyed) return;
            foreach (MonoBehaviour m in c.gameObject.GetComponents<MonoBehaviour>()) Engine.Send(m, message, argument);
        }
    }
}
