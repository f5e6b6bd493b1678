/*
 * Schedule and Cancel dispose the old timer and raise the generation under the locker; each timer
 * carries the generation it was made with, and Elapsed runs the action only while that still
 * matches, clearing the timer first.
 */
using System;
using System.Threading;
using NLog;
using PeldaRia.Logging;

namespace Sydenor.Backend.Utils
{
    /// <summary>
    /// One pending callback at a time, run on a thread-pool thread once its delay has passed.
    /// Scheduling again replaces the pending one; Cancel drops it, even if its time has just come.
    /// </summary>
    internal sealed class ScheduledCallback : IScheduledCallback
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        private readonly string name;
        private readonly Func<object> logContext;
        private readonly object locker = new object();
        private Timer timer;
        private int generation;

        public ScheduledCallback(string name, Func<object> logContext)
        {
            this.name = name;
            this.logContext = logContext;
        }

        public bool IsScheduled
        {
            get
            {
                lock (locker)
                {
                    return timer != null;
                }
            }
        }

        public void Schedule(TimeSpan delay, Action onElapsed)
        {
            lock (locker)
            {
                timer?.Dispose();
                var scheduled = ++generation;
                timer = new Timer(_ => Elapsed(scheduled, onElapsed), null, delay, Timeout.InfiniteTimeSpan);
            }
        }

        public void Cancel()
        {
            lock (locker)
            {
                generation++;
                timer?.Dispose();
                timer = null;
            }
        }

        private void Elapsed(int scheduled, Action onElapsed)
        {
            lock (locker)
            {
                // A firing already queued when its timer was disposed can still arrive: Schedule
                // takes generation 3, Cancel raises it to 4, and the late call with 3 returns
                // here.
                if (scheduled != generation)
                {
                    return;
                }

                // Cleared before the action runs, so IsScheduled reads false meanwhile and the
                // action can schedule a new run.
                timer?.Dispose();
                timer = null;
            }

            try
            {
                // Outside the lock, so Schedule, Cancel and IsScheduled on other threads need not
                // wait for the action.
                onElapsed();
            }
            catch (Exception e)
            {
                Log.Error(e, "Scheduled callback {Name} failed [{Context}]: {Message}", name, logContext?.Invoke(), e.Message);
            }
        }
    }
}
