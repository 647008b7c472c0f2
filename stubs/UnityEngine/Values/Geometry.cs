// Stand-in for Unity's Rect, Bounds, Plane, Ray, RaycastHit and GeometryUtility: plain geometry values and tests.
using System;

namespace UnityEngine
{
    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Bounds
    {
        public Vector3 center, extents;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

        public Vector3 min => center - extents;
        public Vector3 max => center + extents;

        public bool Contains(Vector3 p)
        {
            Vector3 lo = min, hi = max;
            return p.x >= lo.x && p.x <= hi.x && p.y >= lo.y && p.y <= hi.y && p.z >= lo.z && p.z <= hi.z;
        }

        public bool Intersects(Bounds o)
        {
            Vector3 lo = min, hi = max, olo = o.min, ohi = o.max;
            return lo.x <= ohi.x && hi.x >= olo.x && lo.y <= ohi.y && hi.y >= olo.y && lo.z <= ohi.z && hi.z >= olo.z;
        }

        public void Encapsulate(Vector3 p)
        {
            Vector3 lo = min, hi = max;
            lo = new Vector3(Math.Min(lo.x, p.x), Math.Min(lo.y, p.y), Math.Min(lo.z, p.z));
            hi = new Vector3(Math.Max(hi.x, p.x), Math.Max(hi.y, p.y), Math.Max(hi.z, p.z));
            center = (lo + hi) * 0.5f;
            extents = (hi - lo) * 0.5f;
        }

        static float Axis(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;

        // Slab test; distance is where the ray enters the box (0 when its origin is inside).
        public bool IntersectRay(Ray ray, out float distance)
        {
            distance = 0f;
            Vector3 o = ray.origin, d = ray.direction, lo = min, hi = max;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float oi = Axis(o, i), di = Axis(d, i), li = Axis(lo, i), hi_ = Axis(hi, i);
                if (Math.Abs(di) < 1e-12f) { if (oi < li || oi > hi_) return false; continue; }
                float t1 = (li - oi) / di, t2 = (hi_ - oi) / di;
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                tMin = Math.Max(tMin, t1); tMax = Math.Min(tMax, t2);
                if (tMin > tMax) return false;
            }
            if (tMax < 0f) return false;
            distance = Math.Max(tMin, 0f);
            return true;
        }
    }

    public struct Plane
    {
        public Vector3 normal;
        public float distance;

        public Plane(Vector3 inNormal, Vector3 inPoint) { normal = inNormal.normalized; distance = -Vector3.Dot(normal, inPoint); }

        public float GetDistanceToPoint(Vector3 point) => Vector3.Dot(normal, point) + distance;

        public bool Raycast(Ray ray, out float enter)
        {
            float denom = Vector3.Dot(ray.direction, normal);
            if (Math.Abs(denom) < 1e-6f) { enter = 0f; return false; }
            enter = -GetDistanceToPoint(ray.origin) / denom;
            return enter > 0f;
        }
    }

    public struct Ray
    {
        Vector3 _Origin, _Direction;

        public Ray(Vector3 origin, Vector3 direction) { _Origin = origin; _Direction = direction.normalized; }

        public Vector3 origin { get { return _Origin; } set { _Origin = value; } }
        public Vector3 direction { get { return _Direction; } set { _Direction = value.normalized; } }

        public Vector3 GetPoint(float distance) => _Origin + _Direction * distance;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public Collider collider { get; set; }
        /// <summary>
        /// This is always the collider's own transform here; Unity gives the transform of the
        /// collider's attached Rigidbody when there is one, which may sit on a parent.
        /// </summary>
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class GeometryUtility
    {
        // Planes in the order left, right, bottom, top, near, far; normals point into the frustum.
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            // The planes are built from fieldOfView and aspect as a perspective frustum whatever
            // the camera's projection. Unity derives them from the camera's projection matrix, so
            // they differ for orthographic cameras.
            Vector3 pos = camera.transform.position;
            Quaternion rot = camera.transform.rotation;
            Vector3 f = rot * Vector3.forward, u = rot * Vector3.up, r = rot * Vector3.right;
            float tanV = (float)Math.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
            float tanH = tanV * camera.aspect;
            return new Plane[]
            {
                new Plane(r + f * tanH, pos),
                new Plane(-r + f * tanH, pos),
                new Plane(u + f * tanV, pos),
                new Plane(-u + f * tanV, pos),
                new Plane(f, pos + f * camera.nearClipPlane),
                new Plane(-f, pos + f * camera.farClipPlane),
            };
        }

        // True when, for every plane, the box corner furthest along the normal lies on its inner side.
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            Vector3 c = bounds.center, e = bounds.extents;
            foreach (Plane p in planes)
            {
                Vector3 n = p.normal;
                Vector3 v = new Vector3(c.x + (n.x >= 0f ? e.x : -e.x), c.y + (n.y >= 0f ? e.y : -e.y), c.z + (n.z >= 0f ? e.z : -e.z));
                if (p.GetDistanceToPoint(v) < 0f) return false;
            }
            return true;
        }
    }
}
