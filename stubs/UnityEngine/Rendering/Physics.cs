// Stand-in for UnityEngine physics: colliders with plain world bounds, Raycast and OverlapSphere against them (no simulation).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A unit box on its transform; BoxCollider gives its own shape.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled = true;

        /// <summary>
        /// The world axis-aligned box around the shape, with the transform's position, rotation and scale.
        /// </summary>
        public virtual Bounds bounds
        {
            get { return WorldBounds(Vector3.zero, Vector3.one); }
        }

        protected Bounds WorldBounds(Vector3 localCenter, Vector3 localSize)
        {
            Vector3 scale = transform.lossyScale;
            Quaternion rotation = transform.rotation;
            Vector3 x = rotation * new Vector3(localSize.x * scale.x, 0f, 0f);
            Vector3 y = rotation * new Vector3(0f, localSize.y * scale.y, 0f);
            Vector3 z = rotation * new Vector3(0f, 0f, localSize.z * scale.z);
            Vector3 size = new Vector3(
                Mathf.Abs(x.x) + Mathf.Abs(y.x) + Mathf.Abs(z.x),
                Mathf.Abs(x.y) + Mathf.Abs(y.y) + Mathf.Abs(z.y),
                Mathf.Abs(x.z) + Mathf.Abs(y.z) + Mathf.Abs(z.z));
            Vector3 offset = rotation * new Vector3(localCenter.x * scale.x, localCenter.y * scale.y, localCenter.z * scale.z);
            return new Bounds(transform.position + offset, size);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get { return WorldBounds(center, size); }
        }
    }

    public class Collision
    {
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }
    }

    public static class Physics
    {
        /// <summary>
        /// The nearest enabled collider of an active object whose bounds the ray enters within
        /// maxDistance. As in Unity, a collider the ray starts inside is not hit.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = new RaycastHit();
            foreach (Collider collider in EnabledColliders())
            {
                Bounds bounds = collider.bounds;
                float distance;
                if (bounds.Contains(ray.origin) || !bounds.IntersectRay(ray, out distance))
                {
                    continue;
                }
                if (distance <= maxDistance && (hitInfo.collider == null || distance < hitInfo.distance))
                {
                    hitInfo.collider = collider;
                    hitInfo.distance = distance;
                    hitInfo.point = ray.origin + ray.direction * distance;
                }
            }
            return hitInfo.collider != null;
        }

        /// <summary>
        /// The enabled colliders of active objects whose bounds come within radius of position, in scene order.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            List<Collider> result = new List<Collider>();
            foreach (Collider collider in EnabledColliders())
            {
                Bounds bounds = collider.bounds;
                Vector3 min = bounds.center - bounds.size * 0.5f;
                Vector3 max = bounds.center + bounds.size * 0.5f;
                Vector3 closest = new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
                if ((closest - position).sqrMagnitude <= radius * radius)
                {
                    result.Add(collider);
                }
            }
            return result.ToArray();
        }

        private static IEnumerable<Collider> EnabledColliders()
        {
            foreach (Collider collider in Object.FindObjectsOfType<Collider>())
            {
                if (collider.enabled)
                {
                    yield return collider;
                }
            }
        }
    }
}
