using System.Threading;
using UnityEngine;

namespace PeldaRia.Utils.Threading
{
    /// <summary>
    /// Knows the engine's main thread: the thread that runs the runtime initialisation, before the
    /// first scene loads. Until then every thread counts as the main thread.
    /// </summary>
    public static class UnityDispatcher
    {
        private static int mainThreadId = -1;

        public static bool IsMainThread => mainThreadId < 0 || Thread.CurrentThread.ManagedThreadId == mainThreadId;

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void CaptureMainThread()
        {
            mainThreadId = Thread.CurrentThread.ManagedThreadId;
        }
    }
}
