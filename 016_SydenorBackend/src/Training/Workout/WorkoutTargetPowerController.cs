/*
 * Computes the power target sent to an ERG trainer each frame from the requested workout target.
 * ComputeTargetPower applies these steps in order: pause handling, a resume ramp up from
 * adaptivePauseWatts, a low-power ramp that restarts from PowerSeed whenever instant power drops
 * to LowInstantPower, and a small backward nudge when instant power overshoots a low target. The
 * nudge runs only when neither ramp changed the target. The ramp start time, the last resume-ramp
 * output and the last correction time carry over between calls.
 */
using System;
using NLog;
using PeldaRia.Logging;
using PeldaRia.Maths;
using PeldaRia.Utils.Clocks;

namespace Sydenor.Backend.Training.Workout
{
    public class WorkoutTargetPowerController
    {
        /// <summary>
        /// When the rider is being pulled above the requested target (rider overshoot or FE-C load latency),
        /// drop the commanded ERG slightly so the trainer does not keep adding resistance. Only applies when
        /// the requested target is in the lower region of the power range, so high-power intervals (where
        /// proportional gap-closing is already aggressive) are untouched.
        /// </summary>
        private const double LowTargetOvershootPercent = 0.08;
        /// <summary>
        /// The overshoot threshold is max(12, 8% of target). The 12 W floor decides below a 150 W
        /// target and the percentage decides above it, so at the 180 W bound the threshold is 14.4
        /// W.
        /// </summary>
        private const double LowTargetOvershootAbsolute = 12.0;
        private const double LowTargetPowerUpperBound = 180.0;
        private const double ErgCorrectionMinInterval = 0.25; // seconds between backward corrections
        /// <summary>
        /// Each correction commands the target minus this amount rather than a growing offset.
        /// Frames between corrections get the target unchanged.
        /// </summary>
        private const double CorrectionNudgeWatts = 1.0;
        private static bool Debug => Log.IsDebugEnabled;
        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();

        private double? _lowPowerRampUpStartTime;
        private readonly IClock _clock;
        private double? _resumeRampAppliedPower;
        /// <summary>
        /// Starting at negative infinity lets the first overshoot correction pass the interval
        /// check.
        /// </summary>
        private double _lastErgCorrectionTimestamp = double.NegativeInfinity;

        public int PowerSeed { get; }
        public int LowInstantPower { get; }
        public double RampUpTimespan { get; }

        public WorkoutTargetPowerController(IClock clock, int lowPower, int powerSeed, double rampUpTimespan)
        {
            _clock = clock ?? throw new ArgumentNullException(nameof(clock), "Clock instance can not be null");

            LowInstantPower = lowPower;
            PowerSeed = powerSeed;

            if (rampUpTimespan <= 0.0)
            {
                throw new ArgumentException("Ramp up timespan must be bigger then 0", nameof(rampUpTimespan));
            }

            RampUpTimespan = rampUpTimespan;

        }

        public double ComputeTargetPower(double requestedTargetPower, double? instantPower, double adaptivePauseWatts, double rampProgress, bool intervalChangedThisFrame, bool isRunning, double totalTimeSeconds, bool allowLowTargetOvershootCorrection)
        {
            if (!isRunning)
            {
                // While not running, both ramps are forgotten and the pause power, floored at 0,
                // is returned.
                ResetRampState();
                return Math.Max(0.0, adaptivePauseWatts);
            }

            // Negative requests become 0. The resume ramp then shapes the target, and the
            // low-power ramp works on its output.
            var safeTarget = Math.Max(0.0, requestedTargetPower);
            (safeTarget, var resumeApplied) = ApplyResumeRamp(safeTarget, adaptivePauseWatts, rampProgress, intervalChangedThisFrame);
            (safeTarget, var lowPowerRampApplied) = ApplyLowPowerRamp(safeTarget, instantPower);

            // Correction runs only when the caller allows it and neither ramp altered the target
            // this frame.
            if (!resumeApplied
                && allowLowTargetOvershootCorrection
                && !lowPowerRampApplied)
            {
                var correctedTarget = CalculateLowTargetOvershootCorrection(safeTarget, instantPower, totalTimeSeconds);
                if (correctedTarget.HasValue) return correctedTarget.Value;
            }

            return safeTarget;
        }

        private (double targetPower, bool resumeRampApplied) ApplyResumeRamp(double requestedTarget, double adaptivePauseWatts, double rampProgress, bool intervalChangedThisFrame)
        {
            if (rampProgress >= 1.0)
            {
                _resumeRampAppliedPower = null;
                return (requestedTarget, false);
            }

            // If the interval changes during a ramp to a target below the ramp's last output, the
            // ramp is dropped and the lower target applies at once.
            if (intervalChangedThisFrame
                && _resumeRampAppliedPower.HasValue
                && requestedTarget < _resumeRampAppliedPower.Value)
            {
                _resumeRampAppliedPower = null;
                return (requestedTarget, false);
            }

            // Linear blend: a pause power of 100 W, a request of 200 W and progress 0.25 give 125
            // W.
            var resumeTarget = adaptivePauseWatts + (requestedTarget - adaptivePauseWatts) * rampProgress;
            _resumeRampAppliedPower = resumeTarget;
            return (resumeTarget, true);
        }

        private double? CalculateLowTargetOvershootCorrection(double safeTarget, double? instantPower, double totalTimeSeconds)
        {
            if (!instantPower.HasValue) return null;
            if (safeTarget <= 0.0 || safeTarget > LowTargetPowerUpperBound) return null;

            var overshoot = instantPower.Value - safeTarget;
            if (overshoot <= 0.0) return null;

            // For example, a target of 150 with instant power 165 gives an overshoot of 15, which
            // is at least 12, so 149 is returned.
            var threshold = Math.Max(LowTargetOvershootAbsolute, safeTarget * LowTargetOvershootPercent);
            if (overshoot < threshold) return null;

            // The interval uses the caller's totalTimeSeconds, while the low-power ramp reads the
            // injected clock.
            if (totalTimeSeconds - _lastErgCorrectionTimestamp < ErgCorrectionMinInterval) return null;

            _lastErgCorrectionTimestamp = totalTimeSeconds;
            var countered = Math.Max(0.0, safeTarget - CorrectionNudgeWatts);

            if (Math.Abs(countered - safeTarget) < double.Epsilon)
            {
                countered = Math.Max(0.0, safeTarget - CorrectionNudgeWatts * 0.5);
            }

            return countered;
        }

        /// <summary>
        /// Detects a ramp-up phase and applies a linear interpolation between an initial power value
        /// and the target power. Returns a lowPowerRampApplied flag so the CalculateLowTargetOvershootCorrection can be bypassed.
        /// </summary>
        private (double power, bool lowPowerRampApplied) ApplyLowPowerRamp(double targetPower, double? instantPower)
        {
            // A target below PowerSeed, or an unknown instant power, cancels any ramp in progress.
            if (targetPower < PowerSeed || !instantPower.HasValue)
            {
                _lowPowerRampUpStartTime = null;
                return (targetPower, false);
            }

            var now = _clock.Now.TotalSeconds;

            // While the rider stays at or below LowInstantPower, the target holds at PowerSeed and
            // the ramp start moves to now on every frame. The ramp therefore begins once the rider
            // picks up.
            if (instantPower.Value <= LowInstantPower)
            {
                if (Debug) Log.Debug("Target Power ramp up start detected. Instant power [{InstantPower}] - target power [{TargetPower}] - Ramp up target power seed [{PowerSeed}]", instantPower, targetPower, PowerSeed);
                _lowPowerRampUpStartTime = now;
                return (PowerSeed, true);
            }

            if (_lowPowerRampUpStartTime.HasValue)
            {
                var elapsed = now - _lowPowerRampUpStartTime.Value;
                if (elapsed < RampUpTimespan)
                {
                    // For example, seed 100, target 250, a 5 s timespan and 2 s elapsed give 160.
                    // The int cast drops any fraction.
                    var power = (int)VTMath.Lerp(PowerSeed, targetPower, elapsed / RampUpTimespan);
                    if (Debug) Log.Debug("Target Power ramp up applied. Instant power [{InstantPower}] - target power [{TargetPower}] - Ramp up target power  [{Power}]", instantPower, targetPower, power);
                    return (power, true);
                }

                if (Debug) Log.Debug("Target Power ramp up finished. Instant power [{InstantPower}] - target power [{TargetPower}]", instantPower, targetPower);
                // Once the timespan has passed, the ramp ends and the plain target is used.
                _lowPowerRampUpStartTime = null;
            }

            return (targetPower, false);
        }

        private void ResetRampState()
        {
            _lowPowerRampUpStartTime = null;
            _resumeRampAppliedPower = null;
        }

    }

}
