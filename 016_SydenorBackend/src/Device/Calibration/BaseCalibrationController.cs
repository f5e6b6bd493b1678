/*
 * Abstract base for roll-down calibration controllers. It holds the device and the calibration
 * type, and its constructor starts a timer that calls the subclass's TimerCallback at once and
 * then every second. Status starts as NotCalibrated, subclasses change it, and IsInProgress reads
 * it. Dispose stops the timer before it calls StopCalibration.
 */
using System;
using System.Threading;
using Sydenor.Backend.Device.Ble.HwInterface;
using Sydenor.Backend.Training.Sample;

namespace Sydenor.Backend.Device.Calibration
{
    public abstract class BaseCalibrationController
    {
        private readonly Timer timer;
        public RollDownCalibrationStatus Status { get; protected set; } = RollDownCalibrationStatus.NotCalibrated;

        protected BaseCalibrationController(BaseDevice device, RollDownCalibrationType type)
        {
            if (device == null) 
                throw new ArgumentException("Device can not be null");

            this.timer = new Timer(this.TimerCallback, null, TimeSpan.Zero, TimeSpan.FromSeconds(1));
            this.Device = device;
            this.Type = type;
        }

        public virtual void Dispose()
        {
            this.timer.Dispose();
            this.StopCalibration();
        }

        public BaseDevice Device { get; }

        public RollDownCalibrationType Type { get; }

        public double CalibrationSpeed
        {
            get { return this.Device.CurrentValue(SydenorAttribute.Speed).Value; }
        }

        /// <summary>
        /// Warm-up and initialization count as in progress, so a calibration that has not reached
        /// InProgress still reports as busy.
        /// </summary>
        public bool IsInProgress { get { 
            return Status == RollDownCalibrationStatus.WarmUp || 
                Status == RollDownCalibrationStatus.Initializing ||
                Status == RollDownCalibrationStatus.InProgress;
        } }

        /// <summary>
        /// Runs on a thread-pool thread once per second for as long as the timer lives.
        /// Implementations move Status forward from here.
        /// </summary>
        protected abstract void TimerCallback(object state);

        public abstract bool StartCalibration();

        public abstract bool StopCalibration();
    }
}
