// Stand-in for Unity's Time: frame and fixed-step clocks advanced by EngineHost.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// Takes any value; Unity rejects a scale outside 0 to 100.
        /// </summary>
        public static float timeScale { get; set; } = 1f;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = 0f;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
