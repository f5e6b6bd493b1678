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

        // A new array of length elements, all zero (the options only say whether to clear).
        public NativeArray(int length, Allocator allocator, NativeArrayOptions options = NativeArrayOptions.ClearMemory)
        {
            if (length < 0)
                throw new ArgumentOutOfRangeException(nameof(length), "Length must be >= 0");
            buffer = new T[length];
            Allocator = allocator;
        }

        public int Length => Buffer.Length;

        public T this[int index]
        {
            get => Buffer[index];
            set => Buffer[index] = value;
        }

        public bool IsCreated => buffer != null;

        // Two arrays are equal when they share the same storage.
        public bool Equals(NativeArray<T> other) => ReferenceEquals(buffer, other.buffer);

        public override bool Equals(object obj) => obj is NativeArray<T> other && Equals(other);

        public override int GetHashCode() => buffer != null ? buffer.GetHashCode() : 0;

        public static bool operator ==(NativeArray<T> left, NativeArray<T> right) => left.Equals(right);

        public static bool operator !=(NativeArray<T> left, NativeArray<T> right) => !left.Equals(right);
    }
}
