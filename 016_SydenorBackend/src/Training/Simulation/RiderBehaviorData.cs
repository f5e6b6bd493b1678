/*
 * Holds serializable tuning values for RiderBehavior: two curves as point arrays, look-behind and
 * look-ahead slope distances, slope thresholds, durations for the startup ramp, join matching,
 * join ramp and power buffer, and a per-second limit on power change. Default builds a new preset
 * instance on each call.
 */
using System;

namespace Sydenor.Backend.Training.Simulation
{
    [Serializable]
    public class RiderBehaviorData
    {
        public CurvePoint[] SlopeMultiplier { get; set; }
        public int SlopeSmoothDistanceBehind { get; set; }
        public int SlopeSmoothDistanceAhead { get; set; }
        public float SlopeThresholdToCheckDistanceAhead { get; set; }
        public CurvePoint[] SpeedLimitationMultiplier { get; set; }
        public float SlopeThresholdToLimitSpeed { get; set; }
        public int StartupRampDuration { get; set; }
        /// <summary>
        /// The join durations start at 3 and 4, while the other numeric values start at 0 unless
        /// set. A zero startup ramp or buffer duration turns that feature off.
        /// </summary>
        public int JoinMatchDuration { get; set; } = 3;
        public int JoinRampDuration { get; set; } = 4;
        public float MaxPowerChange { get; set; }
        public int PowerBufferDuration { get; set; }

        public static RiderBehaviorData Default => new RiderBehaviorData
        {
            SlopeMultiplier = new[]
            {
                new CurvePoint(-0.15f, 0.20f),
                new CurvePoint(-0.10f, 0.60f),
                new CurvePoint(-0.05f, 0.90f),
                new CurvePoint(0.0f, 1.0f),
                new CurvePoint(0.05f, 1.05f),
                new CurvePoint(0.1f, 1.10f),
                new CurvePoint(0.15f, 1.08f),
                new CurvePoint(0.2f, 1.05f),
                new CurvePoint(0.3f, 1.0f),
            },
            SlopeSmoothDistanceBehind = 20,
            SlopeSmoothDistanceAhead = 50,
            SlopeThresholdToCheckDistanceAhead = -0.01f,
            SpeedLimitationMultiplier = new[]
            {
                new CurvePoint(13f, 1.0f),
                new CurvePoint(18f, 0.20f),
            },
            SlopeThresholdToLimitSpeed = 0.0f,
            StartupRampDuration = 8,
            JoinMatchDuration = 3,
            JoinRampDuration = 4,
            MaxPowerChange = 10,
            PowerBufferDuration = 600,
        };
    }
}
