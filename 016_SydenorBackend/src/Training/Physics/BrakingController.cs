using NLog;
using Sydenor.Backend.Training.Route;
using PeldaRia.Logging;
using PeldaRia.Maths;
using PeldaRia.Video;
using UnityEngine;
using static UnityEngine.Mathf;

namespace Sydenor.Backend.Training.Physics
{
    /// <summary>
    /// Turns per-frame route curvature into a cornering speed limit for each meter and caps that
    /// limit so the braking ahead of a corner stays within DecelerationLimit.
    /// </summary>
    public class BrakingController : EventAggregatorSubscriber, IRouteMaxSpeed
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        
        // We are assuming the rider will always decide to go to the slowest position. i.e. fastest speed. That's why the limit is so high. In reality theres physics :D.
        // Also for now also the physics controller does not limit with the maximum, so we cant put it too low.
        internal const float MaximumSpeed = 1000f; 
        
        // Source: Calculated by testing and measuring
        // m/s^2
        private const float DecelerationLimit = 1.4f;

        /// <summary>Maximum bike lean angle in degrees</summary>
        private const float MaxLeanAngle = 35f;
        
        // Whether or not the braking behaviour is enabled.
        // Reasons for disabling:
        // - Low performance mode is too weak. The breaking catches problems and produces to many false positives.
        // - Debugging
        
        private const bool BrakingAfterStartDisabled = true;

        /// <summary>
        /// Braking before the finish of the route.
        /// Reasons for disabling:
        /// - Low performance mode is too weak. The breaking catches problems and produces to many false positives.
        /// - Ending short routes which have turns near the end.
        /// - Debugging
        /// </summary>
        private const bool BrakingBeforeFinishDisabled = true;

        /// <summary>
        /// LUT for the limits for every meter of the video.
        /// </summary>
        private float[] limitsPerMeter;

        /// <summary>
        /// Backup data for recalculations.
        /// </summary>
        private float[] lastFrameCurvatures;
        private float[] lastLimitsPerFrame;
        private IVideoSync lastVideoSyncSource;

        public BrakingController(float[] frameCurvatures, IVideoSync videoSyncSource) : base(null, true)
        {
            CreateSpeedLimitsFromFrames(frameCurvatures, videoSyncSource);
        }
        
        public float[] LimitsPerMeter => limitsPerMeter;

        /// <summary>
        /// Computes the cornering speed limit when spawned in that meter.
        /// </summary>
        public double GetMaxSpeedAtDistance(double distance)
        {
            int index = VTMath.FloorToInt(distance);
            if (index <= 0)
                return limitsPerMeter[0];
            if (index >= limitsPerMeter.Length-1)
                return limitsPerMeter[limitsPerMeter.Length-1];
        
            double indexRemainder = distance - index;
        
            return VTMath.Lerp(limitsPerMeter[index], limitsPerMeter[index+1], indexRemainder);

        }

        /// <summary>
        /// The inputs are kept so Recalculate can rebuild the per-meter table from the same source.
        /// </summary>
        private void CreateSpeedLimitsFromFrames(float[] frameCurvatures, IVideoSync videoSyncSource)
        {
            lastFrameCurvatures = frameCurvatures;
            lastVideoSyncSource = videoSyncSource;
            
            lastLimitsPerFrame = new float[frameCurvatures.Length];
            
            Recalculate();
        }

        private void Recalculate()
        {
            var frameCurvatures = lastFrameCurvatures;
            var limitsPerFrame = lastLimitsPerFrame;
            var videoSyncSource = lastVideoSyncSource;
            
            for (int i = 0; i < frameCurvatures.Length; i++)
            {
                limitsPerFrame[i] = GetSpeedLimitForCurvature(frameCurvatures[i]);
            }

            // Truncation drops any partial final meter. A route shorter than 1 m gives an empty
            // array, and the indexing below then throws.
            int numberOfMeters = (int) videoSyncSource.LastDistance;
            limitsPerMeter = new float[numberOfMeters];

            // determine the speed limit for every meter.
            for (int i = 0; i < numberOfMeters; i++)
            {
                float frameIndex= videoSyncSource.GetVideoFrameAtDistance(i);
                int frame = (int)frameIndex;

                // Frame indices outside the curvature array clamp to the first or last frame
                // limit. Interpolation runs only when frame+1 is valid.
                if (frame <= 0)
                {
                    limitsPerMeter[i] = limitsPerFrame[0];
                }
                else if(frame > limitsPerFrame.Length - 2)
                {
                    limitsPerMeter[i] = limitsPerFrame[limitsPerFrame.Length - 1];
                }
                else
                {
                    float frameRemainder = frameIndex - frame;
                    limitsPerMeter[i] = Mathf.Lerp(limitsPerFrame[frame], limitsPerFrame[frame + 1], frameRemainder);
                }
            }

            // final cleanup. the first bit of the array will contain impossible values. correct it.
            float lastSpeed = limitsPerMeter[limitsPerMeter.Length - 1];
        
            // Meter 0 and the last meter are never lowered by this pass.
            for (int i = numberOfMeters-2; i > 0; i--)
            {
                float currentSpeed = Sqrt(lastSpeed*lastSpeed+2f*DecelerationLimit);
                float previousSpeed = limitsPerMeter[i];

                if (currentSpeed < previousSpeed)
                {
                    previousSpeed = currentSpeed;
                    limitsPerMeter[i] = currentSpeed;
                }
                lastSpeed = previousSpeed;
            }
        
            // Disable Braking. It causes too much bugs
            int disableBrakingBefore = GetDisableBrakingBefore();
            int disableBrakingBeforeCounter = 0;
            for (int i = 0; i < disableBrakingBefore && i < limitsPerMeter.Length; i++)
            {
                limitsPerMeter[i] = MaximumSpeed;
                disableBrakingBeforeCounter++;
            }
            Log.Info($"Braking is disabled in the first {disableBrakingBeforeCounter} meters.");
            
            int disableBrakingAfter = GetDisableBrakingAfter();
            int disableBrakingAfterCounter = 0;
            // Also removes braking after the fastest meter in the window 500 to 750 m before the
            // end. On short routes the start index can be negative, and then the whole array is
            // set to MaximumSpeed.
            for (int i = limitsPerMeter.Length-1; i > disableBrakingAfter && i >= 0; i--)
            {
                limitsPerMeter[i] = MaximumSpeed;
                disableBrakingAfterCounter++;
            }
            Log.Info($"Braking is disabled in the last {disableBrakingAfterCounter} meters.");
        }

        /// <summary>
        /// Lean-angle cornering limit v = sqrt(g·tan(lean)/|κ|). For example, κ = 0.01 (100 m
        /// radius) gives about 26 m/s. Non-finite or near-zero curvature means a straight road,
        /// which is unlimited.
        /// </summary>
        internal static float GetSpeedLimitForCurvature(float curvature)
        {
            if (!float.IsFinite(curvature))
                return MaximumSpeed;

            if (Abs(curvature) < 0.00000687f) // roughly 145,555 meters
                return MaximumSpeed;

            double speed = System.Math.Sqrt(System.Math.Tan(MaxLeanAngle * System.Math.PI / 180) / (System.Math.Abs(curvature) / 9.81));
            return (float) System.Math.Min(MaximumSpeed, speed);
        }
         
        /// <summary>
        /// Returns 500 when no meter in the window exists. On ties the earliest index wins.
        /// </summary>
        private int GetDisableBrakingBefore()
        {
            float maxSpeedLimit = float.MinValue;
            int maxSpeedLimitIndex = 500;
            for (int i = maxSpeedLimitIndex; i < 750 && i < limitsPerMeter.Length; i++)
            {
                if( limitsPerMeter[i] > maxSpeedLimit)
                {
                    maxSpeedLimit = limitsPerMeter[i];
                    maxSpeedLimitIndex = i;
                }
            }
            
            return maxSpeedLimitIndex;
        }

        private int GetDisableBrakingAfter()
        {
            float maxSpeedLimit = float.MinValue;
            int maxSpeedLimitIndex = limitsPerMeter.Length-500;
            for (int i = maxSpeedLimitIndex; i > limitsPerMeter.Length-750 && i >= 0; i--)
            {
                if( limitsPerMeter[i] > maxSpeedLimit)
                {
                    maxSpeedLimit = limitsPerMeter[i];
                    maxSpeedLimitIndex = i;
                }
            }
            
            return maxSpeedLimitIndex;
        }
    }
}
