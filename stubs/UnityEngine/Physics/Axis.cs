// Stand-in helper for the plain physics: per-axis access to Vector3.
namespace UnityEngine
{
    internal static class Axis
    {
        /// <summary>
        /// Indexes besides 0 and 1 read z; Vector3[i] throws.
        /// </summary>
        internal static float Get(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }

        internal static Vector3 Unit(int i, float sign)
        {
            return new Vector3(i == 0 ? sign : 0, i == 1 ? sign : 0, i == 2 ? sign : 0);
        }

        internal static Vector3 Clamp(Vector3 p, Vector3 min, Vector3 max)
        {
            return new Vector3(System.Math.Clamp(p.x, min.x, max.x), System.Math.Clamp(p.y, min.y, max.y), System.Math.Clamp(p.z, min.z, max.z));
        }
    }
}
