// Stand-in for UnityEngine.InputSystem.Utilities.ReadOnlyArray<T> (the engine's input system
// package): a read-only view of an array.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.InputSystem.Utilities
{
    public struct ReadOnlyArray<TValue> : IReadOnlyList<TValue>
    {
        private readonly TValue[] array;

        public ReadOnlyArray(TValue[] array)
        {
            this.array = array;
        }

        public int Count => array?.Length ?? 0;

        /// <summary>
        /// A bad index on a filled array throws IndexOutOfRangeException here; Unity's
        /// ReadOnlyArray throws ArgumentOutOfRangeException.
        /// </summary>
        public TValue this[int index] => array != null ? array[index] : throw new ArgumentOutOfRangeException(nameof(index));

        public TValue[] ToArray() => array == null ? Array.Empty<TValue>() : (TValue[])array.Clone();

        public IEnumerator<TValue> GetEnumerator() => ((IEnumerable<TValue>)(array ?? Array.Empty<TValue>())).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public static implicit operator ReadOnlyArray<TValue>(TValue[] array) => new ReadOnlyArray<TValue>(array);
    }
}
