// Stand-in for UnityEngine (Unity engine): Physics queries (rays against collider boxes; no simulation), colliders, Rigidbody, layers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static partial class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2);

        /// <summary>
        /// Fixed and read-only here; in Unity, Physics.gravity has the same default but can be set.
        /// </summary>
        public static Vector3 gravity => new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Nearest(ray, maxDistance, DefaultRaycastLayers, out hitInfo);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Nearest(new Ray(origin, direction), maxDistance, layerMask, out hitInfo);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            return Nearest(new Ray(origin, direction), maxDistance, layerMask, out _);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) => Hits(ray, maxDistance, DefaultRaycastLayers).ToArray();

        static bool Nearest(Ray ray, float maxDistance, int layerMask, out RaycastHit hit)
        {
            hit = Hits(ray, maxDistance, layerMask).FirstOrDefault();
            return hit.collider != null;
        }

        static List<RaycastHit> Hits(Ray ray, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            if (ray.direction == Vector3.zero)
                return hits;
            foreach (Collider c in Host.SceneObjects<Collider>(false))
            {
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.Raycast(ray, out RaycastHit h, maxDistance))
                    hits.Add(h);
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }
    }

    public struct Ray
    {
        Vector3 m_Direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            m_Direction = direction.normalized;
        }

        public Vector3 origin { get; set; }

        public Vector3 direction
        {
            get => m_Direction;
            set => m_Direction = value.normalized;
        }

        public Vector3 GetPoint(float distance) => origin + m_Direction * distance;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Transform transform => collider == null ? null : collider.transform;
    }

    public abstract partial class Collider : Component
    {
        public bool enabled = true;

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            if (!enabled || !gameObject.activeInHierarchy || !Cast(ray, out float d, out Vector3 n) || d > maxDistance)
                return false;
            hitInfo = new RaycastHit { point = ray.GetPoint(d), normal = n, distance = d, collider = this };
            return true;
        }

        internal abstract bool Cast(Ray ray, out float distance, out Vector3 normal);

        static float Axis(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;

        // 射线与局部空间中的盒子求交（slab 方法）；距离按世界单位
        internal bool CastBox(Ray ray, Vector3 center, Vector3 size, out float distance, out Vector3 normal)
        {
            Transform t = transform;
            Vector3 o = t.InverseTransformPoint(ray.origin), d = t.InverseTransformPoint(ray.origin + ray.direction) - o;
            Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            Vector3 ln = Vector3.zero;
            distance = 0f;
            normal = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                float oi = Axis(o, i), di = Axis(d, i), lo = Axis(min, i), hi = Axis(max, i);
                if (Math.Abs(di) < 1e-12f)
                {
                    if (oi < lo || oi > hi)
                        return false;
                    continue;
                }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di, sign = -1f;
                if (t1 > t2)
                {
                    (t1, t2) = (t2, t1);
                    sign = 1f;
                }
                if (t1 > tmin)
                {
                    tmin = t1;
                    ln = new Vector3(i == 0 ? sign : 0f, i == 1 ? sign : 0f, i == 2 ? sign : 0f);
                }
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax)
                    return false;
            }
            if (tmin < 0f)
                return false;
            distance = tmin;
            Vector3 s = t.lossyScale;
            normal = (t.rotation * new Vector3(ln.x / s.x, ln.y / s.y, ln.z / s.z)).normalized;
            return true;
        }
    }

    public partial class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override bool Cast(Ray ray, out float distance, out Vector3 normal) => CastBox(ray, center, size, out distance, out normal);
    }

    public partial class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;

        /// <summary>
        /// Does nothing; Unity applies the force to a non-kinematic body during simulation.
        /// </summary>
        public void AddForce(Vector3 force)
        {
        }

        /// <summary>
        /// Does nothing; Unity applies the torque to a non-kinematic body during simulation.
        /// </summary>
        public void AddTorque(Vector3 torque)
        {
        }

        /// <summary>
        /// Always true; Unity returns true only while the body is asleep.
        /// </summary>
        public bool IsSleeping() => true;
    }

    public partial class Collision
    {
    }

    [Serializable]
    public partial struct LayerMask
    {
        /// <summary>
        /// Layer names come from this fixed table, not from the project's layer settings; an
        /// unknown name gives -1, as in Unity.
        /// </summary>
        static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Seafood", "Showcase", "OnlyPhysicsForDefault" };

        public int value;

        public static int NameToLayer(string layerName) => Array.IndexOf(s_Names, layerName);

        public static implicit operator int(LayerMask mask) => mask.value;
    }
}
