// Stand-in for the Unity engine's physics (Rigidbody, Collider, SphereCollider, BoxCollider, Collision,
// RaycastHit, Physics): plain physics, no contact response. Rigidbodies move by their velocity; colliders
// that start to overlap get OnTriggerEnter or OnCollisionEnter; rays hit colliders on the masked layers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyConstraints { None = 0, FreezePositionZ = 8 }

    public class Rigidbody : Component
    {
        public RigidbodyConstraints constraints;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1;
        public float drag;
        public float angularDrag = 0.05f;
        public float maxAngularVelocity = 7;

        /// <summary>
        /// Velocity changes at once by force / mass * Time.deltaTime, whereas Unity's default force
        /// mode applies the force during the next physics step over Time.fixedDeltaTime.
        /// </summary>
        public void AddForce(Vector3 force) { velocity += force / mass * Time.deltaTime; }

        /// <summary>
        /// The torque is divided by mass, unlike Unity, which uses the body's inertia tensor, and
        /// like AddForce it changes the velocity at once by Time.deltaTime.
        /// </summary>
        public void AddTorque(Vector3 torque) { angularVelocity += torque / mass * Time.deltaTime; }

        /// <summary>Pushes away from the explosion, weaker with the distance to the body's collider, nothing beyond the radius.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 away = transform.position - explosionPosition;
            Collider collider = GetComponent<Collider>();
            Bounds b = collider == null ? new Bounds(transform.position, Vector3.zero) : collider.bounds;
            float distance = Vector3.Distance(b.ClosestPoint(explosionPosition), explosionPosition);
            if (explosionRadius > 0 && distance > explosionRadius) return;
            AddForce(away.normalized * explosionForce * (explosionRadius > 0 ? 1 - distance / explosionRadius : 1));
        }

        /// <summary>
        /// No gravity is applied here, unlike a Unity Rigidbody, which has useGravity on by
        /// default, so a body falls only if a script adds that force.
        /// </summary>
        internal void Move(float dt)
        {
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0;
            transform.position += velocity * dt;
            velocity *= Mathf.Clamp(1 - drag * dt, 0, 1);
            if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
            float spin = angularVelocity.magnitude;
            if (spin > 0) transform.rotation = Quaternion.AngleAxis(spin * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
            angularVelocity *= Mathf.Clamp(1 - angularDrag * dt, 0, 1);
        }
    }

    public abstract class Collider : Component
    {
        static int count;
        [NonSerialized] internal readonly int id = ++count;
        public bool enabled = true;
        public bool isTrigger;
        public abstract Bounds bounds { get; }

        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody r = t.GetComponent<Rigidbody>();
                    if (r != null) return r;
                }
                return null;
            }
        }

        internal bool live { get { return !destroyed && enabled && gameObject.activeInHierarchy; } }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal float worldRadius
        {
            get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
        }

        public override Bounds bounds { get { return new Bounds(transform.position, Vector3.one * worldRadius * 2); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        // The box's rotated corners, enclosed by an axis-aligned box.
        public override Bounds bounds
        {
            get
            {
                Vector3 h = Vector3.Scale(transform.lossyScale, size) / 2;
                Quaternion r = transform.rotation;
                Vector3 e = Vector3.zero;
                foreach (Vector3 axis in new[] { r * new Vector3(h.x, 0, 0), r * new Vector3(0, h.y, 0), r * new Vector3(0, 0, h.z) })
                {
                    e += new Vector3(Math.Abs(axis.x), Math.Abs(axis.y), Math.Abs(axis.z));
                }
                return new Bounds(transform.position, e * 2);
            }
        }
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public static class Physics
    {
        internal static HashSet<(int, int)> overlapping = new HashSet<(int, int)>();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit { distance = float.PositiveInfinity };
            foreach (Collider c in Engine.components.OfType<Collider>().Where(c => c.live && (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                // A ray that starts inside a collider hits it at distance 0, whereas Unity does
                // not detect colliders that contain the ray's origin, and a box is tested against
                // its enclosing axis-aligned bounds, so its empty corners are hit too, unlike
                // Unity, which tests the rotated box.
                float d = c is SphereCollider s ? HitSphere(ray, s.transform.position, s.worldRadius) : HitBox(ray, c.bounds);
                if (d <= maxDistance && d < hitInfo.distance) hitInfo = new RaycastHit { collider = c, distance = d };
            }
            return hitInfo.collider != null;
        }

        static float HitSphere(Ray ray, Vector3 center, float radius)
        {
            Vector3 m = ray.origin - center;
            float b = Vector3.Dot(m, ray.direction), c = Vector3.Dot(m, m) - radius * radius, disc = b * b - c;
            if (disc < 0 || (c > 0 && b > 0)) return float.PositiveInfinity;
            return Math.Max(0, -b - (float)Math.Sqrt(disc));
        }

        static float HitBox(Ray ray, Bounds b)
        {
            float near = 0, far = float.PositiveInfinity;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { b.min.x, b.min.y, b.min.z }, hi = { b.max.x, b.max.y, b.max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return float.PositiveInfinity;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far ? near : float.PositiveInfinity;
        }

        static bool Overlap(Collider a, Collider b)
        {
            if (a is SphereCollider sa && b is SphereCollider sb) return Vector3.Distance(sa.transform.position, sb.transform.position) < sa.worldRadius + sb.worldRadius;
            if (b is SphereCollider) { Collider t = a; a = b; b = t; }
            // Boxes overlap by their axis-aligned bounds here, not by the rotated shapes that
            // Unity tests.
            Bounds box = b.bounds;
            if (a is SphereCollider s) return Vector3.Distance(s.transform.position, box.ClosestPoint(s.transform.position)) < s.worldRadius;
            Bounds other = a.bounds;
            return other.min.x < box.max.x && box.min.x < other.max.x && other.min.y < box.max.y && box.min.y < other.max.y
                && other.min.z < box.max.z && box.min.z < other.max.z;
        }

        /// <summary>Moves the rigidbodies, then tells each pair that began to overlap (one side needs a rigidbody).</summary>
        internal static void Step()
        {
            foreach (Rigidbody r in Engine.components.OfType<Rigidbody>().Where(r => !r.destroyed && r.gameObject.activeInHierarchy).ToList())
            {
                r.Move(Time.deltaTime);
            }
            List<(Collider collider, Rigidbody body)> all = Engine.components.OfType<Collider>().Where(c => c.live).Select(c => (c, c.attachedRigidbody)).ToList();
            HashSet<(int, int)> now = new HashSet<(int, int)>();
            List<(Collider, Collider)> began = new List<(Collider, Collider)>();
            foreach ((Collider a, Rigidbody body) in all)
            {
                if (body == null) continue;
                foreach ((Collider b, Rigidbody other) in all)
                {
                    (int, int) key = (Math.Min(a.id, b.id), Math.Max(a.id, b.id));
                    if (a == b || now.Contains(key) || other == body || !Overlap(a, b)) continue;
                    now.Add(key);
                    if (!overlapping.Contains(key)) began.Add((a, b));
                }
            }
            overlapping = now;
            foreach ((Collider a, Collider b) in began)
            {
                if (!a.live || !b.live) continue;
                if (a.isTrigger || b.isTrigger)
                {
                    a.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
                    b.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    a.SendMessage("OnCollisionEnter", new Collision { collider = b }, SendMessageOptions.DontRequireReceiver);
                    b.SendMessage("OnCollisionEnter", new Collision { collider = a }, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }
}
