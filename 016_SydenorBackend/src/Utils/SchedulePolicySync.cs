using System;

namespace Sydenor.Backend.Utils
{
    /// <summary>
    /// The synchronous form of SchedulePolicyAsync: RunIfScheduled runs the action only when its
    /// next run is due, and the result of each run sets the next one. The first run is due at once.
    /// </summary>
    public class SchedulePolicySync
    {
        private readonly int periodSeconds;
        private readonly Func<ScheduledActionResult> action;
        private DateTime? nextRunUtc = DateTime.MinValue;

        public SchedulePolicySync(int periodSeconds, Func<ScheduledActionResult> action)
        {
            this.periodSeconds = periodSeconds;
            this.action = action;
        }

        /// <summary>
        /// Runs the action if it is due; returns whether it ran.
        /// </summary>
        public bool RunIfScheduled()
        {
            if (nextRunUtc == null || DateTime.UtcNow < nextRunUtc.Value)
            {
                return false;
            }

            ScheduledActionResult result = null;
            try
            {
                result = action();
            }
            finally
            {
                if (result == null)
                {
                    nextRunUtc = DateTime.UtcNow.AddSeconds(periodSeconds);
                }
                else if (result.StopScheduler)
                {
                    nextRunUtc = null;
                }
                else
                {
                    nextRunUtc = DateTime.UtcNow.AddSeconds(result.CustomScheduleSeconds ?? periodSeconds);
                }
            }
            return true;
        }

        /// <summary>
        /// Schedules the next run after the given seconds; 0 makes it due at once, and a negative
        /// value uses the policy's period.
        /// </summary>
        public void ScheduleNextRun(int seconds)
        {
            nextRunUtc = DateTime.UtcNow.AddSeconds(seconds < 0 ? periodSeconds : seconds);
        }
    }
}
