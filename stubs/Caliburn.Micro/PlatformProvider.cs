// Stand-in for Caliburn.Micro.PlatformProvider (Caliburn.Micro, whose served Core 5.x has another
// API): the current platform's provider; here the UI thread is the thread that runs the engine's
// frame loop, so the provider hands its work to Execute.
using System;

namespace Caliburn.Micro
{
    public static class PlatformProvider
    {
        public static IPlatformProvider Current { get; } = new LoopPlatformProvider();

        private sealed class LoopPlatformProvider : IPlatformProvider
        {
            public void BeginOnUIThread(Action action) => Execute.BeginOnUIThread(action);

            public void OnUIThread(Action action) => Execute.OnUIThread(action);
        }
    }
}
