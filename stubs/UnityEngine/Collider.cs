// Stand-in for UnityEngine.Collider, BoxCollider, SphereCollider, PhysicMaterial, Collision, ContactPoint and Physics: shapes with world bounds and queries over them; no contact detection.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum PhysicMaterialCombine { Average = 0, Multiply = 1, Minimum = 2, Maximum = 3 }

    public class PhysicMaterial : Object
    {
        public float dynamicFriction = 0.6f, staticFriction = 0.6f, bounciness;
        public PhysicMaterialCombine frictionCombine, bounceCombine;
        public PhysicMaterial() { }
        public PhysicMaterial(string name) { this.name = name; }
    }

    public class Collider : Component
    {
        PhysicMaterial shared, instance;
        public bool enabled = true;
        public bool isTrigger;

        public PhysicMaterial sharedMaterial { get => shared; set { shared = value; instance = null; } }
        public PhysicMaterial material
        {
            get
            {
                if (instance != null && instance == shared) return instance;
                PhysicMaterial s = shared;
                instance = new PhysicMaterial(s != null ? s.name + " (Instance)" : "Default (Instance)");
                if (s != null)
                {
                    instance.dynamicFriction = s.dynamicFriction; instance.staticFriction = s.staticFriction; instance.bounciness = s.bounciness;
                    instance.frictionCombine = s.frictionCombine; instance.bounceCombine = s.bounceCombine;
                }
                return shared = instance;
            }
            set { sharedMaterial = value; }
        }

        public Rigidbody attachedRigidbody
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

        /// <summary>
        /// A plain Collider has a zero-size box at its position, so rays and overlap tests find
        /// only that point; Unity's colliders test their own shapes.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        public Vector3 ClosestPointOnBounds(Vector3 p) => bounds.ClosestPoint(p);

        public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = default;
            if (!Hit(ray, out float d, out Vector3 n) || d > maxDistance) return false;
            hit = new RaycastHit { point = ray.GetPoint(d), normal = n, distance = d, collider = this };
            return true;
        }
        /// <summary>
        /// Rays test the world-axis box around the collider, so a rotated BoxCollider is hit across
        /// that larger box, not the oriented box Unity tests.
        /// </summary>
        internal virtual bool Hit(Ray ray, out float distance, out Vector3 normal) => bounds.IntersectRay(ray, out distance, out normal);

        internal bool Live => enabled && this != null && gameObject.activeInHierarchy;
        internal float Scale(int axis)
        {
            Vector3 a = axis == 0 ? Vector3.right : axis == 1 ? Vector3.up : Vector3.forward;
            return transform.localToWorldMatrix.MultiplyVector(a).magnitude;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Matrix4x4 m = transform.localToWorldMatrix;
                Bounds b = new Bounds(m.MultiplyPoint3x4(center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(m.MultiplyPoint3x4(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
                return b;
            }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        float WorldRadius => radius * Math.Max(Scale(0), Math.Max(Scale(1), Scale(2)));
        Vector3 WorldCenter => transform.localToWorldMatrix.MultiplyPoint3x4(center);
        public override Bounds bounds => new Bounds(WorldCenter, Vector3.one * (2 * WorldRadius));

        internal override bool Hit(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0; normal = Vector3.zero;
            Vector3 c = WorldCenter, oc = ray.origin - c;
            float r = WorldRadius, b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - r * r;
            if (q < 0) return false;
            float disc = b * b - q;
            if (disc < 0 || b > 0) return false;
            distance = -b - (float)Math.Sqrt(disc);
            normal = (ray.GetPoint(distance) - c).normalized;
            return true;
        }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public Collider thisCollider { get; set; }
        public Collider otherCollider { get; set; }
    }

    public class Collision
    {
        public Collider collider { get; set; }
        public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
        public Vector3 relativeVelocity { get; set; }
        public Vector3 impactForceSum { get; set; }
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = ~0;
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        static IEnumerable<Collider> Live(int mask)
        {
            foreach (Collider c in (Collider[])Object.FindObjectsOfType(typeof(Collider)))
                if (c.Live && (mask & (1 << c.gameObject.layer)) != 0) yield return c;
        }

        public static bool Raycast(Ray ray, out RaycastHit hit, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hit = default;
            bool any = false;
            foreach (Collider c in Live(layerMask))
                if (c.Raycast(ray, out RaycastHit h, distance) && (!any || h.distance < hit.distance)) { hit = h; any = true; }
            return any;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
            => Raycast(new Ray(origin, direction), out hit, distance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
            => Raycast(new Ray(origin, direction), out _, distance, layerMask);

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            var found = new List<Collider>();
            foreach (Collider c in Live(layerMask))
                if ((c.ClosestPointOnBounds(position) - position).sqrMagnitude <= radius * radius) found.Add(c);
            return found.ToArray();
        }
    }
}
