using System;
using System.Threading;
using System.Threading.Tasks;

namespace Sydenor.Backend.Utils
{
    public static class SchedulePolicyFactory
    {
        /// <summary>
        /// A policy that repeats the action every periodSeconds, counted from the end of the last run.
        /// </summary>
        public static SchedulePolicyAsync ClockSchedulePolicyAsync(int periodSeconds, Func<CancellationToken, Task<ScheduledActionResult>> action)
        {
            return new SchedulePolicyAsync(periodSeconds, action);
        }

        public static SchedulePolicySync ClockSchedulePolicySync(int periodSeconds, Func<ScheduledActionResult> action)
        {
            return new SchedulePolicySync(periodSeconds, action);
        }
    }
}
