/*
 * Turns RiderBehaviorData into behavior that can be queried. The constructor builds two Unity
 * AnimationCurves once from the point arrays and passes the other settings through as read-only
 * properties. The two Get methods evaluate those curves into power multipliers and fall back to
 * 1.0 when a curve has no points.
 */
using System.Linq;
using UnityEngine;

namespace Sydenor.Backend.Training.Simulation
{
    public class RiderBehavior
    {
        readonly AnimationCurve slopeMultiplierCurve;
        readonly AnimationCurve speedLimitationMultiplierCurve;
        readonly RiderBehaviorData data;

        public int SlopeSmoothDistanceBehind => data.SlopeSmoothDistanceBehind;
        public int SlopeSmoothDistanceAhead => data.SlopeSmoothDistanceAhead;
        public int RampUpDuration => data.StartupRampDuration;
        public int JoinMatchDuration => data.JoinMatchDuration;
        public int JoinRampDuration => data.JoinRampDuration;
        public float SlopeThresholdToCheckDistanceAhead => data.SlopeThresholdToCheckDistanceAhead;
        public float SlopeThresholdToLimitSpeed => data.SlopeThresholdToLimitSpeed;
        public float MaxPowerChange => data.MaxPowerChange;
        public int PowerBufferDuration => data.PowerBufferDuration;

        public RiderBehavior(RiderBehaviorData data)
        {
            this.data = data;
            slopeMultiplierCurve = CreateCurve(data.SlopeMultiplier);
            speedLimitationMultiplierCurve = CreateCurve(data.SpeedLimitationMultiplier);
        }

        public float GetSlopeMultiplier(float slope)
        {
            // Without a curve the multiplier is neutral (1.0), so power is left unscaled.
            return slopeMultiplierCurve?.Evaluate(slope) ?? 1.0f;
        }

        public float GetSpeedLimitationMultiplier(float slope, float speed)
        {
            if (speedLimitationMultiplierCurve == null) return 1.0f;

            // Speed limiting applies only below the slope threshold. With the default threshold of
            // 0 that means descents only, and flat or climbing sections return 1.0.
            if (slope < data.SlopeThresholdToLimitSpeed)
            {
                return speedLimitationMultiplierCurve.Evaluate(speed);
            }

            return 1.0f;
        }

        private static AnimationCurve CreateCurve(CurvePoint[] dataPoints)
        {
            if (dataPoints == null || dataPoints.Length == 0) return null;

            // Each point becomes a keyframe at time X with value Y. The Clamp wrap modes hold the
            // end values outside the key range, so with the default speed curve any speed above 18
            // gives 0.20.
            var keyframes = dataPoints.Select(p => new Keyframe(p.X, p.Y)).ToArray();
            return new AnimationCurve(keyframes)
            {
                preWrapMode = WrapMode.Clamp,
                postWrapMode = WrapMode.Clamp
            };
        }
    }
}
