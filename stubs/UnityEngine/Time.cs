// Stand-in for UnityEngine.Time (the engine): frame times, advanced by EngineLoop.RunFrame.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        private static readonly Stopwatch clock = Stopwatch.StartNew();

        // Scaled time at the start of this frame, in seconds.
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;

        // Read live, not at the frame start.
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;

        internal static double RealtimeNow => clock.Elapsed.TotalSeconds;
    }
}
