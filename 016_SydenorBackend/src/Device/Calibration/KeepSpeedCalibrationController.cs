/*
 * Runs the keep-speed warm-up phase of a roll-down calibration. While Status is WarmUp, each timer
 * tick reads the device's speed. Once the speed has been inside [RequiredSpeedMin,
 * RequiredSpeedMax] for RequiredTime, measured from the first in-range tick, Status moves to
 * Initializing. StartCalibration and StopCalibration do nothing and return false. The parameter
 * struct carries the speed window and the duration, and the status struct wraps a single status
 * value.
 */
using System;
using PeldaRia.Utils.Clocks;

namespace Sydenor.Backend.Device.Calibration
{
    public class KeepSpeedCalibrationController : BaseCalibrationController
    {
        /// <summary>
        /// Clock time of the first in-range speed sample, null until one arrives. Later
        /// out-of-range samples do not clear it.
        /// </summary>
        private TimeSpan? timestamp;

        public KeepSpeedCalibrationController(BaseDevice device) : base(device, RollDownCalibrationType.KeepSpeed) { }

        public KeepSpeedCalibrationParameters Parameters { get; private set; }

        /// <summary>
        /// Before any in-range sample this returns the full RequiredTime. After that it returns the
        /// time left, floored at zero. With a RequiredTime of 10 s, a first in-range tick 4 s ago
        /// gives 6 s, and one 12 s ago gives zero.
        /// </summary>
        public TimeSpan TimeToFinishKeepSpeed
        {
            get
            {
                if (!this.timestamp.HasValue)
                    return this.Parameters.RequiredTime;

                var timeRemaining = this.Parameters.RequiredTime - (Clock.Now - this.timestamp.Value);
                return timeRemaining > TimeSpan.Zero ? timeRemaining : TimeSpan.Zero;
            }
        }

        protected override void TimerCallback(object state)
        {
            switch (this.Status)
            {
                case RollDownCalibrationStatus.WarmUp:
                    var speedSample = this.Device.CurrentValue(SydenorAttribute.Speed);
                    // A missing or invalid speed sample skips the whole tick without touching the
                    // timestamp.
                    if (speedSample == null || !TrainingSampleValidator.IsValid(speedSample))
                        return;

                    if (!(this.Parameters.RequiredSpeedMin <= speedSample.Value &&
                        speedSample.Value <= this.Parameters.RequiredSpeedMax))
                        return;

                    // The first in-range tick only records the start time, so completion can be
                    // detected no earlier than a later tick.
                    if (!this.timestamp.HasValue)
                    {
                        this.timestamp = Clock.Now;
                        return;
                    }

                    // The timestamp is known to be set here. Reaching Initializing ends this
                    // controller's processing, because the default branch ignores every other
                    // status.
                    if (Clock.Now - this.timestamp >= this.Parameters.RequiredTime)
                    {
                        this.Status = RollDownCalibrationStatus.Initializing;
                    }
                    break;
                default:
                    return;
            }
        }

        public override bool StartCalibration()
        {
            return false;
        }

        public override bool StopCalibration()
        {
            return false;
        }
    }

    public struct KeepSpeedCalibrationParameters
    {
        public double RequiredSpeedMin { get; }
        public double RequiredSpeedMax { get; }
        public TimeSpan RequiredTime { get; }

        public KeepSpeedCalibrationParameters(double requiredSpeedMin, double requiredSpeedMax, TimeSpan requiredTime)
        {
            this.RequiredSpeedMin = requiredSpeedMin;
            this.RequiredSpeedMax = requiredSpeedMax;
            this.RequiredTime = requiredTime;
        }
    }

    public struct KeepSpeedCalibrationStatus
    {
        public RollDownCalibrationStatus Status;

        public KeepSpeedCalibrationStatus(RollDownCalibrationStatus status)
        {
            this.Status = status;
        }
    }
}
