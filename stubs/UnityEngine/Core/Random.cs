// Stand-in for Unity's Random: a seeded pseudo-random source (InitState makes runs repeat).
namespace UnityEngine
{
    public static class Random
    {
        static System.Random source = new System.Random();

        public static void InitState(int seed) => source = new System.Random(seed);

        public static float value => (float)source.NextDouble();

        public static float Range(float min, float max) => min + (max - min) * value;

        // The int version excludes max, like Unity's.
        public static int Range(int min, int max) => max > min ? source.Next(min, max) : min;

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1f) return v;
                }
            }
        }
    }
}
