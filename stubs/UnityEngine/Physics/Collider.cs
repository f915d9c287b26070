// Stand-in for Unity's colliders: a sphere and an axis-aligned box (scale and a box's rotation are ignored).
namespace UnityEngine
{
    public abstract class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] bool m_IsTrigger;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

        /// <summary>The Rigidbody on this object or the nearest parent that has one.</summary>
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        /// <summary>Takes part in the simulation: not destroyed, enabled, on an active object.</summary>
        internal bool Live { get { return this != null && m_Enabled && gameObject.activeInHierarchy; } }

        /// <summary>Nearest entry of the ray into the shape; a ray starting inside does not hit (as in Unity).</summary>
        internal abstract bool RaycastShape(Ray ray, float maxDistance, out float distance, out Vector3 normal);
    }

    public class SphereCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] float m_Radius = 0.5f;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public float radius { get { return m_Radius; } set { m_Radius = value; } }

        internal Vector3 WorldCenter { get { return transform.position + transform.rotation * m_Center; } }

        internal override bool RaycastShape(Ray ray, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0;
            normal = Vector3.zero;
            Vector3 c = WorldCenter;
            Vector3 oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction);
            float cc = Vector3.Dot(oc, oc) - m_Radius * m_Radius;
            if (cc <= 0) return false;                 // origin inside
            float disc = b * b - cc;
            if (disc < 0) return false;
            float t = -b - (float)System.Math.Sqrt(disc);
            if (t < 0 || t > maxDistance) return false;
            distance = t;
            normal = (ray.GetPoint(t) - c).normalized;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] Vector3 m_Size = new Vector3(1, 1, 1);

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }

        /// <summary>
        /// Unity turns and scales the centre offset with the object; this stub only adds it to the
        /// position, while the sphere's offset is at least turned.
        /// </summary>
        internal Vector3 WorldCenter { get { return transform.position + m_Center; } }
        internal Vector3 Min { get { return WorldCenter - m_Size * 0.5f; } }
        internal Vector3 Max { get { return WorldCenter + m_Size * 0.5f; } }

        internal override bool RaycastShape(Ray ray, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0;
            normal = Vector3.zero;
            Vector3 min = Min, max = Max, o = ray.origin, d = ray.direction;
            float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
            int axis = -1;
            float sign = 0;
            for (int i = 0; i < 3; i++)
            {
                float oi = Axis.Get(o, i), di = Axis.Get(d, i), mn = Axis.Get(min, i), mx = Axis.Get(max, i);
                if (System.Math.Abs(di) < 1e-8f)
                {
                    if (oi < mn || oi > mx) return false;
                    continue;
                }
                float t1 = (mn - oi) / di, t2 = (mx - oi) / di;
                float entrySign = -1;                      // entering through the min face: normal points to -axis
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; entrySign = 1; }
                if (t1 > tNear) { tNear = t1; axis = i; sign = entrySign; }
                if (t2 < tFar) tFar = t2;
            }
            if (axis < 0 || tNear > tFar || tNear < 0 || tNear > maxDistance) return false;   // tNear < 0: origin inside
            distance = tNear;
            normal = Axis.Unit(axis, sign);
            return true;
        }
    }
}
