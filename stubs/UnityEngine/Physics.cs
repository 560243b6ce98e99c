// Stand-in for UnityEngine.Collider, BoxCollider, CapsuleCollider, Rigidbody, Physics, RaycastHit, Collision and GeometryUtility: no solver; raycasts test colliders' world bounds.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        protected abstract Bounds LocalBounds { get; }
        public Bounds bounds
        {
            get
            {
                var lb = LocalBounds; var t = transform;
                var min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue); var max = -min;
                for (int i = 0; i < 8; i++)
                {
                    var corner = lb.center + Vector3.Scale(lb.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                    var w = t.TransformPoint(corner);
                    min = Vector3.Min(min, w); max = Vector3.Max(max, w);
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        protected override Bounds LocalBounds => new Bounds(center, size);
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        /// <summary>
        /// The capsule always runs along local Y here, while Unity's CapsuleCollider also has a
        /// direction that can set it along X or Z.
        /// </summary>
        protected override Bounds LocalBounds => new Bounds(center, new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f));
    }

    public sealed class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
        /// <summary>
        /// Force and Acceleration are dropped here, and Impulse adds straight to velocity as
        /// VelocityChange does, unlike Unity, which applies the first two over physics steps and
        /// divides Impulse by mass.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode) { if (!isKinematic && (mode == ForceMode.Impulse || mode == ForceMode.VelocityChange)) velocity += force; }
        public void AddTorque(Vector3 torque) => AddTorque(torque, ForceMode.Force);
        public void AddTorque(Vector3 torque, ForceMode mode) { if (!isKinematic && (mode == ForceMode.Impulse || mode == ForceMode.VelocityChange)) angularVelocity += torque; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        const int DefaultRaycastLayers = -5;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) => Raycast(new Ray(origin, direction), out hitInfo, maxDistance, DefaultRaycastLayers);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) => Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float best = maxDistance;
            bool hit = false;
            foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)))
            {
                // Triggers are always skipped here, unlike Unity, whose raycasts hit triggers by
                // default (Physics.queriesHitTriggers).
                if (!c.enabled || c.isTrigger || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                // The test is against the collider's world bounds box, not its true shape as in
                // Unity, so a capsule or a rotated box can report hits outside its surface.
                if (IntersectBox(ray, c.bounds, out float d, out var n) && d <= best)
                {
                    best = d; hit = true;
                    hitInfo = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d), normal = n };
                }
            }
            return hit;
        }

        static bool IntersectBox(Ray ray, Bounds b, out float distance, out Vector3 normal)
        {
            float tMin = 0f, tMax = float.MaxValue; normal = -ray.direction; distance = 0f;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = ray.origin[axis], d = ray.direction[axis], lo = b.min[axis], hi = b.max[axis];
                if (Mathf.Abs(d) < 1e-8f) { if (o < lo || o > hi) return false; continue; }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                if (t1 > t2) { var tmp = t1; t1 = t2; t2 = tmp; }
                if (t1 > tMin) { tMin = t1; normal = Vector3.zero; normal[axis] = d > 0 ? -1f : 1f; }
                tMax = Mathf.Min(tMax, t2);
                if (tMin > tMax) return false;
            }
            distance = tMin;
            return tMin > 0f;   // as Unity: a collider the ray starts in is not hit
        }
    }

    public static class GeometryUtility
    {
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            var t = camera.transform;
            var corners = new[] { new Vector3(0, 0, 1), new Vector3(1, 0, 1), new Vector3(1, 1, 1), new Vector3(0, 1, 1) }
                .Select(v => camera.ViewportToWorldPoint(v)).ToArray();
            var eye = t.position; var list = new List<Plane>();
            // The side planes come out bottom, right, top, left here, following the viewport
            // corner pairs, unlike Unity's left, right, bottom, top order; near and far follow at
            // indices four and five in both.
            for (int i = 0; i < 4; i++) list.Add(PlaneFrom(eye, corners[i], corners[(i + 1) % 4], t.position + t.forward));
            list.Add(new Plane(t.forward, eye + t.forward * camera.nearClipPlane));
            list.Add(new Plane(-t.forward, eye + t.forward * camera.farClipPlane));
            return list.ToArray();
        }
        static Plane PlaneFrom(Vector3 a, Vector3 b, Vector3 c, Vector3 inside)
        {
            var p = new Plane(Vector3.Cross(b - a, c - a), a);
            return p.GetDistanceToPoint(inside) >= 0 ? p : new Plane(-p.normal, a);
        }
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            foreach (var p in planes)
            {
                var v = new Vector3(p.normal.x >= 0 ? bounds.max.x : bounds.min.x, p.normal.y >= 0 ? bounds.max.y : bounds.min.y, p.normal.z >= 0 ? bounds.max.z : bounds.min.z);
                if (p.GetDistanceToPoint(v) < 0) return false;
            }
            return true;
        }
    }
}
