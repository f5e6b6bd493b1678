// Stand-in for Unity.Collections.LowLevel.Unsafe.NativeArrayUnsafeUtility (the engine): the address
// of a native array's elements. The stand-in's arrays are managed, so the first call pins the
// array's storage, which then stays pinned (and alive) for the rest of the program.
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Unity.Collections.LowLevel.Unsafe
{
    public static unsafe class NativeArrayUnsafeUtility
    {
        private static readonly Dictionary<object, GCHandle> pins = new Dictionary<object, GCHandle>(ReferenceEqualityComparer.Instance);

        public static void* GetUnsafePtr<T>(this NativeArray<T> nativeArray) where T : struct
        {
            var storage = nativeArray.Buffer;
            lock (pins)
            {
                if (!pins.TryGetValue(storage, out var handle))
                {
                    handle = GCHandle.Alloc(storage, GCHandleType.Pinned);
                    pins.Add(storage, handle);
                }
                return (void*)handle.AddrOfPinnedObject();
            }
        }

        private sealed class ReferenceEqualityComparer : IEqualityComparer<object>
        {
            public static readonly ReferenceEqualityComparer Instance = new ReferenceEqualityComparer();

            public new bool Equals(object x, object y) => ReferenceEquals(x, y);

            public int GetHashCode(object obj) => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
        }
    }
}
