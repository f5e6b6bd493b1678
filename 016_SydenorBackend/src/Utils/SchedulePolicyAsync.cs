using System;
using System.Threading;
using System.Threading.Tasks;

namespace Sydenor.Backend.Utils
{
    /// <summary>
    /// Runs an async action on a clock: RunIfScheduled runs it only when its next run is due, and
    /// the result of each run sets the next one (the period, a custom delay, or none). The first
    /// run is due at once. One run at a time: a call that comes while a run is going on is skipped.
    /// </summary>
    public class SchedulePolicyAsync
    {
        private readonly int periodSeconds;
        private readonly Func<CancellationToken, Task<ScheduledActionResult>> action;
        private readonly object sync = new object();
        private DateTime? nextRunUtc = DateTime.MinValue;
        private bool running;

        public SchedulePolicyAsync(int periodSeconds, Func<CancellationToken, Task<ScheduledActionResult>> action)
        {
            this.periodSeconds = periodSeconds;
            this.action = action;
        }

        /// <summary>
        /// Runs the action if it is due; returns whether it ran.
        /// </summary>
        public async Task<bool> RunIfScheduled(CancellationToken ct = default)
        {
            lock (sync)
            {
                if (running || nextRunUtc == null || DateTime.UtcNow < nextRunUtc.Value)
                {
                    return false;
                }
                running = true;
            }

            ScheduledActionResult result = null;
            try
            {
                result = await action(ct);
            }
            finally
            {
                lock (sync)
                {
                    running = false;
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
            }
            return true;
        }

        /// <summary>
        /// Schedules the next run after the given seconds; 0 makes it due at once, and a negative
        /// value uses the policy's period.
        /// </summary>
        public void ScheduleNextRun(int seconds)
        {
            lock (sync)
            {
                nextRunUtc = DateTime.UtcNow.AddSeconds(seconds < 0 ? periodSeconds : seconds);
            }
        }

        /// <summary>
        /// Nothing runs until ScheduleNextRun is called.
        /// </summary>
        public void ScheduleNotRun()
        {
            lock (sync)
            {
                nextRunUtc = null;
            }
        }
    }
}
