// Stand-in for Unity.Collections.LowLevel.Unsafe.UnsafeUtility (the engine): raw memory helpers,
// done with System.Buffer and Marshal.
using System.Runtime.InteropServices;

namespace Unity.Collections.LowLevel.Unsafe
{
    public static unsafe class UnsafeUtility
    {
        public static void MemCpy(void* destination, void* source, long size) =>
            System.Buffer.MemoryCopy(source, destination, size, size);

        public static int SizeOf<T>() where T : struct => Marshal.SizeOf<T>();
    }
}
