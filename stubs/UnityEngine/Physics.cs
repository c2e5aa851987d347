// Stand-in for Unity's 2D physics (box colliders, bodies, contacts, raycasts): a plain
// replacement written for this project, not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        internal virtual Vector2 extent => Vector2.zero;

        /// <summary>The box in the world: the object's position, the size times its scale.</summary>
        public Bounds bounds => new Bounds
        {
            center = transform.position,
            size = new Vector3(Math.Abs(extent.x * transform.localScale.x), Math.Abs(extent.y * transform.localScale.y))
        };
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal override Vector2 extent => size;
    }

    public class Collision2D
    {
        internal Collision2D(Collider2D collider) => this.collider = collider;

        public Collider2D collider { get; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;

        public Transform transform => collider?.transform;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public enum RigidbodyConstraints2D
    {
        FreezeRotation = 4
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public RigidbodyConstraints2D constraints;

        /// <summary>A force over one physics step of 0.02 s, on a mass of 1.</summary>
        public void AddForce(Vector2 force) => velocity += force * 0.02f;
    }

    public static class Physics2D
    {
        static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
        static readonly HashSet<(Collider2D, Collider2D)> ignoredPairs = new HashSet<(Collider2D, Collider2D)>();
        static HashSet<(Collider2D, Collider2D, bool)> contacts = new HashSet<(Collider2D, Collider2D, bool)>();

        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            ignoredLayers.Add((layer1, layer2));
            ignoredLayers.Add((layer2, layer1));
        }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2)
        {
            ignoredPairs.Add((collider1, collider2));
            ignoredPairs.Add((collider2, collider1));
        }

        /// <summary>The nearest box on a layer of the mask; a ray that starts inside a box hits it at 0.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 d = direction.normalized;
            var best = new RaycastHit2D();
            foreach (Collider2D c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                    continue;
                Bounds b = c.bounds;
                float enter = 0, exit = distance;
                if (Slab(origin.x, d.x, b.min.x, b.max.x, ref enter, ref exit)
                    && Slab(origin.y, d.y, b.min.y, b.max.y, ref enter, ref exit)
                    && (best.collider == null || enter < best.distance))
                    best = new RaycastHit2D { collider = c, distance = enter };
            }
            return best;
        }

        static bool Slab(float origin, float d, float min, float max, ref float enter, ref float exit)
        {
            if (Math.Abs(d) < 1e-6f)
                return origin >= min && origin <= max;
            float t1 = (min - origin) / d, t2 = (max - origin) / d;
            enter = Math.Max(enter, Math.Min(t1, t2));
            exit = Math.Min(exit, Math.Max(t1, t2));
            return enter <= exit;
        }

        static List<Collider2D> Colliders() => PlayerLoop.objects.Where(o => o.activeInHierarchy)
            .SelectMany(o => o.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();

        static bool Touch(Bounds a, Bounds b) =>
            a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y;

        static bool Ignored(Collider2D a, Collider2D b) =>
            ignoredLayers.Contains((a.gameObject.layer, b.gameObject.layer)) || ignoredPairs.Contains((a, b));

        /// <summary>
        /// One physics step: gravity and velocity move the bodies, a body falling onto a solid box
        /// lands on it, then touching boxes get their Enter, Stay and Exit messages.
        /// </summary>
        internal static void Simulate(float dt)
        {
            List<Collider2D> colliders = Colliders();
            foreach (Rigidbody2D body in PlayerLoop.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Rigidbody2D>()).ToList())
            {
                // Gravity is a fixed 9.81 down for every body here, whereas Unity uses
                // Physics2D.gravity scaled by each body's gravityScale.
                body.velocity += new Vector2(0, -9.81f) * dt;
                Collider2D own = body.GetComponent<Collider2D>();
                float bottom = own == null ? 0 : own.bounds.min.y;
                body.transform.position += (Vector3)(body.velocity * dt);
                // Bodies are only stopped from above: moving up or sideways, they pass through
                // solid boxes that Unity's solver would block.
                if (own == null || own.isTrigger || !own.enabled || body.velocity.y > 0)
                    continue;
                foreach (Collider2D ground in colliders)
                    if (ground.gameObject != body.gameObject && !ground.isTrigger && !Ignored(own, ground)
                        && bottom >= ground.bounds.max.y - 1e-4f && Touch(own.bounds, ground.bounds))
                    {
                        body.transform.position += new Vector3(0, ground.bounds.max.y - own.bounds.min.y);
                        body.velocity = Vector2.zero;
                    }
            }

            var now = new HashSet<(Collider2D, Collider2D, bool)>();
            // Every touching pair gets messages, with or without a Rigidbody2D, whereas Unity
            // sends them only when at least one of the two has a body.
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.gameObject != b.gameObject && !Ignored(a, b) && Touch(a.bounds, b.bounds))
                        now.Add((a, b, a.isTrigger || b.isTrigger));
                }
            foreach (var contact in now)
                Send(contact, contacts.Contains(contact) ? "Stay" : "Enter");
            foreach (var contact in contacts)
                if (!now.Contains(contact))
                    Send(contact, "Exit");
            contacts = now;
        }

        static void Send((Collider2D a, Collider2D b, bool trigger) contact, string phase)
        {
            string message = (contact.trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
            foreach (var (self, other) in new[] { (contact.a, contact.b), (contact.b, contact.a) })
                if (self.gameObject.activeInHierarchy)
                    foreach (MonoBehaviour m in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                        m.Send(message, contact.trigger ? other : new Collision2D(other));
        }

        internal static void Reset()
        {
            ignoredLayers.Clear();
            ignoredPairs.Clear();
            contacts.Clear();
        }
    }
}
