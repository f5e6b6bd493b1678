/*
 * Times a block of work and logs the result through a supplied LogEventBuilder when disposed. The
 * constructor takes the start time from Clock.ClockInstance and adds the starting thread id.
 * Dispose adds the finishing thread id and the duration, runs the OnFinish hook for subclasses,
 * and then logs under the member name captured at construction.
 */
using NLog;
using PeldaRia.Utils.Clocks;
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;

namespace Sydenor.Backend.Logging.Metrics.Common
{
    public class DurationLogScope : IDurationLogScope
    {
        private readonly TimeSpan started;
        private readonly string callMember;
        private bool isDisposed;

        public DurationLogScope(LogEventBuilder leb, [CallerMemberName]string memberName = "")
        {
            started = Clock.ClockInstance.Now;
            // The assignment inside the argument list sets the get-only LogEventBuilder property
            // and passes the same builder on.
            LoggingExtension.WithThreadId(
                LogEventBuilder = leb,
                Thread.CurrentThread.ManagedThreadId);
            isDisposed = false;
            callMember = memberName;
        }

        protected TimeSpan FromStart()
        {
            return Clock.ClockInstance.Now - started;
        }

        protected LogEventBuilder LogEventBuilder { get; }

        public virtual void Dispose()
        {
            // Repeated Dispose calls return here, so the event is logged once.
            if (isDisposed) { return; }

            isDisposed = true;
            try
            {
                TimeSpan duration = FromStart();

                LoggingExtension.WithDuration(LoggingExtension.WithFinishedThreadId(LogEventBuilder,
                    Thread.CurrentThread.ManagedThreadId), duration);

                // Runs after the duration is added and before Log, so overrides can still add
                // properties.
                OnFinish();

                LogEventBuilder.Log(callerMemberName: callMember);
            }
            catch (Exception)
            {
                // Any failure becomes a Unity warning; isDisposed is already true, so no retry
                // happens.
                Debug.LogWarning("Duration metric problem");
            }
        }

        /// <summary>
        /// Adds a property to the pending event; it only takes effect if called before Dispose
        /// logs.
        /// </summary>
        public void AddPayloadParam<T>(string name, T value)
        {
            LogEventBuilder.Property(name, value);
        }
        protected virtual void OnFinish() { }
    }
}
