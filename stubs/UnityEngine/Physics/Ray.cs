// Stand-in for Unity's Ray and RaycastHit: plain value types filled by Physics.Raycast.
namespace UnityEngine
{
    public struct Ray
    {
        Vector3 m_Origin, m_Direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            m_Origin = origin;
            m_Direction = direction.normalized;
        }

        public Vector3 origin { get { return m_Origin; } }
        public Vector3 direction { get { return m_Direction; } }
        public Vector3 GetPoint(float distance) { return m_Origin + m_Direction * distance; }
    }

    /// <summary>
    /// Unlike Unity's, carries no point, collider or transform.
    /// </summary>
    public struct RaycastHit
    {
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
    }
}
