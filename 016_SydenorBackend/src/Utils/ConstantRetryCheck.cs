/*
 * Gates a repeated action so that CheckRetry returns true at most once per interval, and only
 * inside a Start-to-End window read from an injected clock. Activate validates and sets the window
 * and resets the next allowed run to Start, so the first check at or after Start passes. Once the
 * clock passes End, CheckRetry deactivates the check, and Stop deactivates it as well. A later
 * Activate restarts it.
 */
using System;
using Caliburn.Micro;
using Sydenor.Backend.Utils.DateTimeHelper;

namespace Sydenor.Backend.Utils
{
    public class ConstantRetryCheck
    {
        private readonly ICurrentDateTimeProvider currentDateTimeProvider;
        public TimeSpan? Interval { get; private set; }
        public DateTime Start { get; private set; } = DateTime.MinValue;
        public DateTime End { get; private set; } = DateTime.MaxValue;
        public bool Active { get; private set; }

        private DateTime nextRun = DateTime.MinValue;

        public ConstantRetryCheck(ICurrentDateTimeProvider currentDateTimeProvider)
            : this(null, null, null, currentDateTimeProvider)
        {
        }

        public ConstantRetryCheck(TimeSpan interval, ICurrentDateTimeProvider currentDateTimeProvider)
            : this(interval, null, null, currentDateTimeProvider)
        {
        }

        public ConstantRetryCheck(TimeSpan interval, DateTime start, ICurrentDateTimeProvider currentDateTimeProvider)
            : this(interval, start, null, currentDateTimeProvider)
        {
        }

        public ConstantRetryCheck(TimeSpan? interval, DateTime? start, DateTime? end, ICurrentDateTimeProvider currentDateTimeProvider)
        {
            // With no provider given, the clock is resolved from the Caliburn.Micro IoC container.
            this.currentDateTimeProvider = currentDateTimeProvider ?? IoC.Get<ICurrentDateTimeProvider>();
            Active = false;

            // Without an interval, the check stays inactive until Activate supplies one.
            if (interval != null)
            {
                Activate(interval, start, end);
            }
        }

        public bool CheckRetry()
        {
            if (!Active)
            {
                return false;
            }

            if (Interval == null)
            {
                return false;
            }

            if (Start > currentDateTimeProvider.GetNow())
            {
                return false;
            }

            if (End < currentDateTimeProvider.GetNow())
            {
                Active = false;
                return false;
            }

            if (nextRun != DateTime.MinValue && nextRun > currentDateTimeProvider.GetNow())
            {
                return false;
            }

            // With a 30-second interval, a true at 10:00:00 sets nextRun to 10:00:30; a check at
            // 10:00:10 is then false, and one at 10:00:30 passes again.
            nextRun = currentDateTimeProvider.GetNow() + Interval.Value;
            return true;
        }

        public void Activate(TimeSpan? interval = null, DateTime? start = null, DateTime? end = null)
        {
            // A null interval keeps the previous one, so Activate() after Stop resumes with it,
            // though Start resets to now.
            if (interval != null)
            {
                Interval = interval;
            }

            if (Interval == null)
            {
                Active = false;
                return;
            }

            if (Interval.Value.TotalSeconds < 0)
            {
                throw new ArgumentException("interval must be greater then 2 seconds.");
            }

            // Start and end must have Kind Utc; Local or Unspecified values throw.
            if (start != null && start.Value.Kind != DateTimeKind.Utc)
            {
                throw new ArgumentException("start is not in UTC format.");
            }

            if (end != null && end.Value.Kind != DateTimeKind.Utc)
            {
                throw new ArgumentException("end is not in UTC format.");
            }

            if (start != null && end != null && start >= end)
            {
                throw new ArgumentException("start must be less than end");
            }

            Start = start ?? currentDateTimeProvider.GetNow();
            End = end ?? DateTime.MaxValue;
            nextRun = Start;
            Active = true;
        }

        public void Stop()
        {
            Active = false;
        }
    }
}
