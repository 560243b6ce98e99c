// Stand-in for UnityEngine.Time: game time advanced by EngineLoop by a fixed step each frame (scaled by timeScale).
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        static float unscaledTime;
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        /// <summary>Loop time, unscaled (the stand-in's clock is the frame loop, so runs are repeatable).</summary>
        public static float realtimeSinceStartup => unscaledTime;

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step; unscaledTime += step;
            deltaTime = step * timeScale; time += deltaTime;
            fixedDeltaTime = step;
        }
        internal static void Reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = 0f; frameCount = 0; timeScale = 1f; }
    }
}
