/*
 * Internal contract to run an Action after a TimeSpan delay, or cancel it.
 */
using System;

namespace Sydenor.Backend.Utils
{
    internal interface IScheduledCallback
    {
        bool IsScheduled { get; }

        void Schedule(TimeSpan delay, Action onElapsed);
        void Cancel();
    }
}
