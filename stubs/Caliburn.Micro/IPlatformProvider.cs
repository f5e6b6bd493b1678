// Stand-in for Caliburn.Micro.IPlatformProvider (Caliburn.Micro, whose served Core 5.x has another
// API): the platform's way to run work on the UI thread.
using System;

namespace Caliburn.Micro
{
    public interface IPlatformProvider
    {
        // Queues the action to the UI thread and returns at once.
        void BeginOnUIThread(Action action);

        // Runs the action on the UI thread and returns when it has run.
        void OnUIThread(Action action);
    }
}
