// Stand-in for UnityEngine.Pool.ObjectPool<T> (the engine's pooling module): a stack of released
// items handed out again by Get, made with the create callback when the stack is empty and destroyed
// when the pool is cleared or already holds maxSize items.
using System;
using System.Collections.Generic;

namespace UnityEngine.Pool
{
    public class ObjectPool<T> : IDisposable where T : class
    {
        private readonly Stack<T> stack;
        private readonly Func<T> createFunc;
        private readonly Action<T> actionOnGet;
        private readonly Action<T> actionOnRelease;
        private readonly Action<T> actionOnDestroy;
        private readonly bool collectionCheck;
        private readonly int maxSize;

        public int CountAll { get; private set; }
        public int CountActive => CountAll - CountInactive;
        public int CountInactive => stack.Count;

        public ObjectPool(Func<T> createFunc, Action<T> actionOnGet = null, Action<T> actionOnRelease = null,
            Action<T> actionOnDestroy = null, bool collectionCheck = true, int defaultCapacity = 10,
            int maxSize = 10000)
        {
            if (createFunc == null)
            {
                throw new ArgumentNullException(nameof(createFunc));
            }
            if (maxSize <= 0)
            {
                throw new ArgumentException("Max Size must be greater than 0", nameof(maxSize));
            }
            stack = new Stack<T>(defaultCapacity);
            this.createFunc = createFunc;
            this.actionOnGet = actionOnGet;
            this.actionOnRelease = actionOnRelease;
            this.actionOnDestroy = actionOnDestroy;
            this.collectionCheck = collectionCheck;
            this.maxSize = maxSize;
        }

        public T Get()
        {
            T item;
            if (stack.Count == 0)
            {
                item = createFunc();
                CountAll++;
            }
            else
            {
                item = stack.Pop();
            }
            actionOnGet?.Invoke(item);
            return item;
        }

        public void Release(T element)
        {
            if (collectionCheck && stack.Count > 0 && stack.Contains(element))
            {
                throw new InvalidOperationException(
                    "Trying to release an object that has already been released to the pool.");
            }
            actionOnRelease?.Invoke(element);
            if (CountInactive < maxSize)
            {
                stack.Push(element);
            }
            else
            {
                CountAll--;
                actionOnDestroy?.Invoke(element);
            }
        }

        public void Clear()
        {
            if (actionOnDestroy != null)
            {
                foreach (var item in stack)
                {
                    actionOnDestroy(item);
                }
            }
            stack.Clear();
            CountAll = 0;
        }

        public void Dispose()
        {
            Clear();
        }
    }
}
