// Stand-in for UnityEngine's physics: rigidbodies that move by their velocity and fall onto the ground plane, colliders as data holders; a box overlap finds the colliders placed in it, other queries find nothing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    // Forces change the stored velocity at once (a force or acceleration as over one fixed step). Each fixed step
    // moves a non-kinematic body by its velocity, and gravity pulls one above the ground plane y = 0 down onto it;
    // a body leaves the simulation at rest when its object is switched off.
    public class Rigidbody : Component
    {
        const float kGravity = 9.81f;
        static readonly List<Rigidbody> _simulated = new List<Rigidbody>();

        public float mass = 1f;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float angularDrag = 0.05f;
        public bool isKinematic;
        public bool detectCollisions = true;

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.VelocityChange: velocity += force; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                default: velocity += force * Time.fixedDeltaTime / mass; break;
            }
        }

        // The turning part of an off-centre force is left out.
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) { AddForce(force, mode); }

        // Pushes away from the centre (lowered by upwardsModifier), fading to nothing at the radius.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
        {
            Vector3 centre = explosionPosition - Vector3.up * upwardsModifier;
            Vector3 away = transform.position - centre;
            float distance = away.magnitude;
            if (explosionRadius > 0f && distance > explosionRadius) return;
            float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            Vector3 direction = distance > 0f ? away / distance : Vector3.up;
            AddForce(direction * explosionForce * falloff, mode);
        }

        internal override void OnActivated() { if (!_simulated.Contains(this)) _simulated.Add(this); }
        internal override void OnDeactivated() { _simulated.Remove(this); velocity = angularVelocity = Vector3.zero; }
        internal override void OnDestroying() { _simulated.Remove(this); }

        // One fixed step of every body on an active object (the engine loop runs it after FixedUpdate).
        internal static void Simulate(float dt)
        {
            foreach (var body in _simulated.ToList())
            {
                Vector3 p = body.transform.position;
                if (body.isKinematic || (body.velocity == Vector3.zero && p.y <= 0f)) continue;
                if (p.y > 0f) body.velocity += Vector3.down * kGravity * dt;
                Vector3 next = p + body.velocity * dt;
                if (p.y >= 0f && next.y < 0f) { next.y = 0f; body.velocity.y = 0f; }
                body.transform.position = next;
            }
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        // A unit box scaled by the transform.
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }

    // The ground is the plane y = 0: a wheel at most 0.5 above it touches it.
    public class WheelCollider : Collider
    {
        public float steerAngle;

        public bool GetGroundHit(out WheelHit hit)
        {
            Vector3 p = transform.position;
            hit = new WheelHit { point = new Vector3(p.x, 0f, p.z) };
            return p.y <= 0.5f;
        }
    }

    // Holds a body to another; no force ever breaks it here.
    public class FixedJoint : Component
    {
        public Rigidbody connectedBody;
        public float breakForce = float.PositiveInfinity;
        public float breakTorque = float.PositiveInfinity;
    }

    public struct WheelHit
    {
        public Vector3 point;
    }

    // What a collision message carries; the host (or a test) makes one when it delivers a collision.
    public class Collision
    {
        public Collision(GameObject other)
        {
            rigidbody = other.GetComponentInParent<Rigidbody>();
            gameObject = rigidbody != null ? rigidbody.gameObject : other;
        }

        public GameObject gameObject { get; private set; }
        public Rigidbody rigidbody { get; private set; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
    }

    public static class Physics
    {
        // Layer pairs whose collisions are off.
        static readonly HashSet<(int, int)> _ignoredLayers = new HashSet<(int, int)>();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            return false;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) { return new Collider[0]; }

        public static int OverlapBoxNonAlloc(Vector3 center, Vector3 halfExtents, Collider[] results, Quaternion orientation)
        {
            int count = 0;
            foreach (var c in GameObject.AllActive().SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled))
            {
                Vector3 p = Quaternion.Inverse(orientation) * (c.transform.position - center);
                if (count < results.Length && Mathf.Abs(p.x) <= halfExtents.x && Mathf.Abs(p.y) <= halfExtents.y && Mathf.Abs(p.z) <= halfExtents.z)
                    results[count++] = c;
            }
            return count;
        }

        public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            var pair = layer1 < layer2 ? (layer1, layer2) : (layer2, layer1);
            if (ignore) _ignoredLayers.Add(pair); else _ignoredLayers.Remove(pair);
        }
    }
}
