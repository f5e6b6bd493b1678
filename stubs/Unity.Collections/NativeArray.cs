// Stand-in for Unity.Collections.NativeArray<T> (the engine): a block of elements the engine can
// hand between threads, disposed by its owner. The stand-in keeps the elements in a managed array;
// reading a disposed array throws, as the engine's safety checks do.
using System;

namespace Unity.Collections
{
    public struct NativeArray<T> : IDisposable where T : struct
    {
        private T[] buffer;

        public Allocator Allocator { get; }

        // A copy of the elements of another array.
        public NativeArray(NativeArray<T> array, Allocator allocator)
        {
            buffer = (T[])array.Buffer.Clone();
            Allocator = allocator;
        }

        // Takes the managed array as the storage: the stand-in's engine calls hand over data so.
        internal NativeArray(T[] elements, Allocator allocator)
        {
            buffer = elements;
            Allocator = allocator;
        }

        internal T[] Buffer =>
            buffer ?? throw new ObjectDisposedException(nameof(NativeArray<T>), "The NativeArray has been deallocated");

        public T[] ToArray() => (T[])Buffer.Clone();

        public void Dispose()
        {
            buffer = null;
        }
    }
}
