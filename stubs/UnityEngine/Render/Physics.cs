// Stand-in for UnityEngine (physics): Collider, BoxCollider, MeshCollider, RaycastHit, Physics (raycasts hit the gaze target).
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);
    }

    public class MeshCollider : Collider
    {
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
    }

    /// <summary>
    /// There is no physics scene: every raycast asks what the player's gaze points at
    /// (<see cref="GazeTarget"/>, set by the player's `gaze &lt;path&gt;|off` command).
    /// </summary>
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        /// <summary>The object the headset looks at, or null.</summary>
        public static GameObject GazeTarget { get; set; }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Cast(ray.origin, ray.direction, out hit, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Cast(origin, direction, out hit, maxDistance, layerMask);
        }

        /// <summary>
        /// Hits the gaze target's first enabled collider (a BoxCollider is added to a target that has
        /// none), when the target is active, its layer is in layerMask and it lies within maxDistance.
        /// </summary>
        private static bool Cast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            GameObject target = GazeTarget;
            if (target == null || !target.activeInHierarchy) return false;
            if ((layerMask & (1 << target.layer)) == 0) return false;

            Collider[] colliders = target.GetComponents<Collider>();
            Collider hitCollider = null;
            if (colliders.Length == 0)
            {
                hitCollider = target.AddComponent<BoxCollider>();
            }
            else
            {
                foreach (Collider c in colliders)
                {
                    if (c != null && c.enabled) { hitCollider = c; break; }
                }
            }
            if (hitCollider == null) return false;

            Vector3 point = target.transform.position;
            float distance = Vector3.Distance(origin, point);
            if (distance > maxDistance) return false;

            Vector3 dir = direction.normalized;
            hitInfo = new RaycastHit
            {
                collider = hitCollider,
                point = point,
                normal = new Vector3(-dir.x, -dir.y, -dir.z),
                distance = distance,
            };
            return true;
        }
    }
}
