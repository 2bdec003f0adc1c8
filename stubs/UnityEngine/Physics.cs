// Stand-in for the Unity engine's 3D physics (outside code, not in this project): rigidbodies moved by
// their velocity, box colliders, and the trigger and collision messages when two boxes start to touch.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public struct Bounds
    {
        public Vector3 center, extents;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size / 2; }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1;
        public float drag;
        public bool freezeRotation;
        internal Vector3 force;

        public Vector3 position { get { return transform.position; } }
        public void AddForce(Vector3 f, ForceMode mode)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: force += f / mass; break;
                case ForceMode.Acceleration: force += f; break;
                case ForceMode.Impulse: velocity += f / mass; break;
                default: velocity += f; break;
            }
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;
        public Rigidbody attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody>(); } }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>The world box around the rotated and scaled box.</summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 e = Vector3.Scale(size, transform.lossyScale) / 2;
                Quaternion r = transform.rotation;
                Vector3 ax = r * new Vector3(e.x, 0, 0), ay = r * new Vector3(0, e.y, 0), az = r * new Vector3(0, 0, e.z);
                Vector3 ext = new Vector3(
                    Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
                    Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y),
                    Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
                return new Bounds(transform.TransformPoint(center), ext * 2);
            }
        }
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public GameObject gameObject;
        public Rigidbody rigidbody;
        public Vector3 relativeVelocity;
        public ContactPoint[] contacts;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        /// <summary>How far apart two boxes may drift and still count as touching.</summary>
        const float Skin = 0.5f;
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset()
        {
            gravity = new Vector3(0, -9.81f, 0);
            touching.Clear();
        }

        static bool Dynamic(Rigidbody rb) { return rb != null && !rb.isKinematic; }

        internal static void Simulate(float dt)
        {
            List<Collider> colliders = EngineDriver.Live().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled).ToList();
            foreach (Rigidbody rb in EngineDriver.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Rigidbody>()))
            {
                if (rb.isKinematic) continue;
                if (rb.useGravity) rb.velocity += gravity * dt;
                rb.velocity += rb.force * dt;
                rb.force = Vector3.zero;
                if (rb.drag > 0) rb.velocity *= Mathf.Max(0, 1 - rb.drag * dt);
                rb.transform.position += rb.velocity * dt;
                // Only spin about z is applied, unlike Unity, which turns the body about all three
                // axes of angularVelocity.
                if (!rb.freezeRotation && rb.angularVelocity.z != 0)
                    rb.transform.Rotate(0, 0, rb.angularVelocity.z * Mathf.Rad2Deg * dt);
            }

            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || ra == rb) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !Dynamic(ra) && !Dynamic(rb)) continue;
                    Bounds ba = a.bounds, bb = b.bounds;
                    // Only x and y overlap is tested, so boxes far apart in z still touch, unlike
                    // Unity, which tests all three axes.
                    float dx = Mathf.Min(ba.max.x, bb.max.x) - Mathf.Max(ba.min.x, bb.min.x);
                    float dy = Mathf.Min(ba.max.y, bb.max.y) - Mathf.Max(ba.min.y, bb.min.y);
                    var key = (a, b);
                    bool was = touching.Contains(key);
                    if (dx <= 0 || dy <= 0)
                    {
                        if (was && dx > -Skin && dy > -Skin) now.Add(key);
                        continue;
                    }
                    now.Add(key);
                    Vector3 relative = (ra ? ra.velocity : Vector3.zero) - (rb ? rb.velocity : Vector3.zero);
                    Vector3 normal = dx < dy ? new Vector3(ba.center.x < bb.center.x ? -1 : 1, 0, 0)
                                             : new Vector3(0, ba.center.y < bb.center.y ? -1 : 1, 0);
                    if (!trigger) Separate(ra, rb, normal, Mathf.Min(dx, dy));
                    // Only the Enter messages are sent, unlike Unity, which also sends
                    // OnTriggerStay, OnTriggerExit, OnCollisionStay and OnCollisionExit.
                    if (was) continue;
                    if (trigger)
                    {
                        Send(a, ra, "OnTriggerEnter", b);
                        Send(b, rb, "OnTriggerEnter", a);
                    }
                    else
                    {
                        // The single contact point always has a z of 0 here, unlike Unity, whose
                        // contact points lie on the colliders' surfaces.
                        Vector3 point = new Vector3((Mathf.Max(ba.min.x, bb.min.x) + Mathf.Min(ba.max.x, bb.max.x)) / 2,
                                                    (Mathf.Max(ba.min.y, bb.min.y) + Mathf.Min(ba.max.y, bb.max.y)) / 2, 0);
                        Send(a, ra, "OnCollisionEnter", Hit(b, rb, relative, point));
                        Send(b, rb, "OnCollisionEnter", Hit(a, ra, -relative, point));
                    }
                }
            touching = now;
        }

        /// <summary>Pushes dynamic bodies apart and takes away their speed into each other: no bounce.</summary>
        static void Separate(Rigidbody ra, Rigidbody rb, Vector3 normal, float depth)
        {
            bool da = Dynamic(ra), db = Dynamic(rb);
            float share = da && db ? 0.5f : 1;
            if (da)
            {
                ra.transform.position += normal * depth * share;
                float into = Vector3.Dot(ra.velocity, normal);
                if (into < 0) ra.velocity -= normal * into;
            }
            if (db)
            {
                rb.transform.position -= normal * depth * share;
                float into = Vector3.Dot(rb.velocity, -normal);
                if (into < 0) rb.velocity += normal * into;
            }
        }

        static Collision Hit(Collider other, Rigidbody otherBody, Vector3 relative, Vector3 point)
        {
            return new Collision
            {
                gameObject = other.gameObject, rigidbody = otherBody,
                relativeVelocity = relative,
                contacts = new[] { new ContactPoint { point = point } }
            };
        }

        static void Send(Collider c, Rigidbody body, string message, object arg)
        {
            if (c.destroyed) return;
            c.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            if (body && body.gameObject != c.gameObject)
                body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>The collider nearest the camera whose box holds the point (x and y only).</summary>
        internal static Collider ColliderAt(Vector3 p)
        {
            return EngineDriver.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider>())
                .Where(c => c.enabled && c.bounds.min.x <= p.x && p.x <= c.bounds.max.x && c.bounds.min.y <= p.y && p.y <= c.bounds.max.y)
                .OrderBy(c => c.bounds.center.z).FirstOrDefault();
        }
    }
}
