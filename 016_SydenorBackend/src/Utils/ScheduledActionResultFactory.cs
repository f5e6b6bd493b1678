/*
 * Ready-made results for scheduled actions; each property builds a new instance on every read.
 */
namespace Sydenor.Backend.Utils
{
    public static class ScheduledActionResultFactory
    {
        public static ScheduledActionResult Successful => new ScheduledActionResult(true, false, null);

        public static ScheduledActionResult Failed => new ScheduledActionResult(false, false, null);

        /// <summary>
        /// Nothing more runs until someone calls ScheduleNextRun again.
        /// </summary>
        public static ScheduledActionResult SuccessfulStopScheduler => new ScheduledActionResult(true, true, null);

        /// <summary>
        /// The seconds replace the policy's period for the next run only, because each run's result
        /// sets the following one.
        /// </summary>
        public static ScheduledActionResult SuccessWithCustomSchedule(int seconds) => new ScheduledActionResult(true, false, seconds);

        public static ScheduledActionResult FailedWithCustomSchedule(int seconds) => new ScheduledActionResult(false, false, seconds);
    }
}
