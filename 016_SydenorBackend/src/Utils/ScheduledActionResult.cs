namespace Sydenor.Backend.Utils
{
    /// <summary>
    /// What a scheduled action reports back to its schedule policy: whether it succeeded, whether
    /// the policy should stop, and an optional delay in seconds for the next run.
    /// </summary>
    public class ScheduledActionResult
    {
        public ScheduledActionResult(bool succeeded, bool stopScheduler, int? customScheduleSeconds)
        {
            Succeeded = succeeded;
            StopScheduler = stopScheduler;
            CustomScheduleSeconds = customScheduleSeconds;
        }

        public bool Succeeded { get; }

        public bool StopScheduler { get; }

        /// <summary>
        /// Null means the policy's own period.
        /// </summary>
        public int? CustomScheduleSeconds { get; }
    }
}
