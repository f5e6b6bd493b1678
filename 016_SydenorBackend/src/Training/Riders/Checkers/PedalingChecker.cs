using System;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.Training.Sample;
using PeldaRia.Utils.Clocks;

namespace Sydenor.Backend.Training.Riders.Checkers
{
    /// <summary>
    /// Determines whether a rider has stopped.
    /// </summary>
    /// <remarks>
    /// The stopping is determined by power.
    /// </remarks>
    public class PedalingChecker : IMotionChecker
    {
        /// <summary>
        /// The time after which the rider is considered to be crashed.
        /// </summary>
        private static readonly TimeSpan DefaultLongInactivityInterval = TimeSpan.FromHours(2);

        private readonly DeviceSetManager deviceSetManager;
        private readonly TimeSpan changeIntervalWhileActive;
        private readonly TimeSpan changeIntervalWhileStopped;

        private bool isActive;

        /// <summary>
        /// Last time no valid non-0 power value was present.
        /// </summary>
        private TimeSpan lastNoActive = TimeSpan.MinValue;

        /// <summary>
        /// Last time of the non-0 power value.
        /// </summary>
        private TimeSpan lastActive = Clock.Now;

        /// <summary>
        /// The rider is active while pedaling(if power samples are actual) or if the speed is over
        /// the threshold.
        /// </summary>
        public Action<bool> ActivityChangedAction { get; set; }

        /// <summary>
        /// The callback fires only on a real change. Reset sets the field directly, so it does not
        /// fire.
        /// </summary>
        public bool IsActive
        {
            private set
            {
                if (value == this.isActive) return;

                this.isActive = value;
                this.ActivityChangedAction?.Invoke(this.isActive);
            }

            get => this.isActive;
        }

        /// <summary>
        /// Flag that determines whether the rider has been inactive for an unreasonable period
        /// of time.
        /// </summary>
        /// <remarks>
        /// The rider is active when the inertia > 0 or he is pedaling. He
        /// is inactive when the inertia == 0 and he is not pedaling. However, if the rider stops
        /// pedaling in the romantic mode for too long he is considered to be crashed.
        /// </remarks>
        public bool IsLongInactive => Clock.Now > (lastActive + DefaultLongInactivityInterval);

        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="deviceSetManager">The device set manager providing the power samples.</param>
        /// <param name="changeInterval">The time interval indicating the activity/non-activity.</param>
        public PedalingChecker(DeviceSetManager deviceSetManager, TimeSpan changeInterval)
        {
            this.deviceSetManager = deviceSetManager ?? throw new ArgumentNullException(nameof(deviceSetManager));
            this.changeIntervalWhileActive = changeInterval;
            this.changeIntervalWhileStopped = changeInterval;
            // Starts inactive, with the inactivity timer starting now.
            Reset(false);
        }

        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="deviceSetManager">The device set manager providing the power samples.</param>
        /// <param name="changeIntervalWhileActive">The time interval indicating the activity.</param>
        /// <param name="changeIntervalWhileStopped">The time interval indicating the non-activity.</param>
        public PedalingChecker(DeviceSetManager deviceSetManager, TimeSpan changeIntervalWhileActive, TimeSpan changeIntervalWhileStopped)
        {
            this.deviceSetManager = deviceSetManager ?? throw new ArgumentNullException(nameof(deviceSetManager));
            this.changeIntervalWhileActive = changeIntervalWhileActive;
            this.changeIntervalWhileStopped = changeIntervalWhileStopped;
            Reset(false);
        }

        /// <summary>
        /// Resets the checker to a given initial state.
        /// </summary>
        /// <param name="active">Index the active(true) or inactive(false) state.</param>
        public void Reset(bool active)
        {
            this.lastActive = Clock.Now;
            this.isActive = active;
            // MinValue means no inactive sample yet, so the first valid power sample switches to
            // active at once.
            this.lastNoActive = TimeSpan.MinValue;
        }

        /// <summary>
        /// Checks the rider activity.
        /// </summary>
        public void CheckActivity()
        {
            var checkedSample = GetCheckedSampleValue();

            // Missing, zero or invalid power counts as not pedalling unless a subclass reports the
            // rider still moving.
            if (checkedSample == null || checkedSample.Value <= 0 || !TrainingSampleValidator.IsValid(checkedSample))
            {
                if (this.IsStillActive())
                {
                    // Returning early leaves both timestamps unchanged, so inactivity starts
                    // counting only once this check fails.
                    return;
                }

                this.lastNoActive = Clock.Now;

                // Becomes inactive only once power has been missing longer than the active
                // interval since the last pedalling.
                if (this.lastNoActive > (this.lastActive + this.changeIntervalWhileActive))
                {
                    this.IsActive = false;
                }
            }
            else
            {
                this.lastActive = Clock.Now;

                // Becomes active only when pedalling resumes after a stop lasting longer than the
                // stopped interval. Pedalling that starts sooner does not switch state.
                if (this.lastActive > (this.lastNoActive + this.changeIntervalWhileStopped))
                {
                    this.IsActive = true;
                }
            }
        }

        protected virtual TrainingSample GetCheckedSampleValue()
        {
            return deviceSetManager.DeviceSet.CurrentValue(SydenorAttribute.Power);
        }

        /// <summary>
        /// Asks whether the once active rider is still active. He is inactive when the inertia 0 and he is not pedaling.
        /// </summary>
        protected virtual bool IsStillActive()
        {
            return false;
        }
    }
}
