// Stand-in for UnityEngine.Profiling.Profiler (the engine): memory figures of this process, read from
// the .NET runtime (managed heap) and the OS (memory the process holds).
using System;
using System.Diagnostics;

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        // Bytes in use on the managed heap (the engine's Mono heap).
        public static long GetMonoUsedSizeLong() => GC.GetTotalMemory(false);

        // Bytes the process has allocated for itself (private memory).
        public static long GetTotalAllocatedMemoryLong()
        {
            using (var process = Process.GetCurrentProcess())
                return process.PrivateMemorySize64;
        }

        // Bytes the process holds in physical memory, at least what it has allocated.
        public static long GetTotalReservedMemoryLong()
        {
            using (var process = Process.GetCurrentProcess())
                return Math.Max(process.WorkingSet64, process.PrivateMemorySize64);
        }

        // Bytes of native engine memory the object holds; the stand-in's objects live on the managed heap alone.
        public static long GetRuntimeMemorySizeLong(Object o) => 0;

        // A headless player has no graphics driver, so it holds no memory.
        public static long GetAllocatedMemoryForGraphicsDriver() => 0;
    }
}
