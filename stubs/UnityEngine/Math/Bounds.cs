// Stand-in for UnityEngine.Bounds, one of Unity's math types (Unity engine is not available here).
using System;

namespace UnityEngine
{
    /// <summary>An axis-aligned box.</summary>
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

        public Vector3 size { get { return extents * 2; } set { extents = value * 0.5f; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }

        /// <summary>True when the point is inside or on the box.</summary>
        public bool Contains(Vector3 point)
        {
            Vector3 lo = min, hi = max;
            return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
        }

        /// <summary>
        /// True when the ray meets the box; distance is where it enters along the ray
        /// (0 when the ray starts inside).
        /// </summary>
        public bool IntersectRay(Ray ray, out float distance)
        {
            float near = 0, far = float.PositiveInfinity;
            Vector3 o = ray.origin, d = ray.direction, lo = min, hi = max;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, los = { lo.x, lo.y, lo.z }, his = { hi.x, hi.y, hi.z };
            distance = 0;
            for (int i = 0; i < 3; ++i)
            {
                if (Math.Abs(ds[i]) < 1e-8f)
                {
                    if (os[i] < los[i] || os[i] > his[i]) return false;
                    continue;
                }
                float t1 = (los[i] - os[i]) / ds[i], t2 = (his[i] - os[i]) / ds[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far) return false;
            }
            distance = near;
            return true;
        }
    }
}
