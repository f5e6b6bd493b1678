using UnityEngine;

namespace PeldaRia.Utils
{
    /// <summary>
    /// Tells subscribers that the device runs low on memory, so they can drop what they cache. It
    /// passes on the engine's low-memory report; TestInvoke raises it by hand.
    /// </summary>
    public static class LowMemoryWarning
    {
        public delegate void LowMemoryCallback();

        public static event LowMemoryCallback lowMemory;

        static LowMemoryWarning()
        {
            Application.lowMemory += Raise;
        }

        public static void TestInvoke()
        {
            Raise();
        }

        private static void Raise()
        {
            lowMemory?.Invoke();
        }
    }
}
