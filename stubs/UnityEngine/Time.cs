// Stand-in for the Unity engine's Time: it advances by the host's frames.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        private static readonly Stopwatch clock = Stopwatch.StartNew();

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Unlike Unity, this never restarts on scene load, fixedTime follows time, and
        /// smoothDeltaTime is unsmoothed deltaTime.
        /// </summary>
        public static float timeSinceLevelLoad => time;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime => time;
        public static float smoothDeltaTime => deltaTime;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            unscaledTime += step;
            deltaTime = step * timeScale;
            time += deltaTime;
        }
    }
}
