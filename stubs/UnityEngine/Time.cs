// Stand-in for UnityEngine.Time (the engine): frame times, advanced by EngineLoop.RunFrame (by the real
// time between frames, or by captureDeltaTime when it is set).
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

        // Above 0, each frame advances the time by this much, whatever real time it takes.
        public static float captureDeltaTime { get; set; }

        // Read live, not at the frame start.
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;

        internal static double RealtimeNow => clock.Elapsed.TotalSeconds;
    }
}
