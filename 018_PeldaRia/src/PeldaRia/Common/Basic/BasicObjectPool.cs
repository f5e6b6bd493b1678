/*
 * Recycles items through a thread-safe queue. Get calls Reset on a reused item, or creates a new
 * one when the queue is empty. Return only enqueues a non-null item, without resetting it.
 */
using System;
using System.Collections.Concurrent;


namespace PeldaRia.Common.Basic
{
    public class BasicObjectPool<T> : IObjectPool<T> where T : IObjectPoolItem
    {
        public void Dispose()
        {
            pool.Clear();
        }

        public T Get()
        {
            if (pool.TryDequeue(out var item))
            {
                item.Reset();
                return item;
            }
                
            // Activator needs a public parameterless constructor on T, or this call throws.
            return (T)Activator.CreateInstance(typeof(T));
        }

        public void Return(T item)
        {
            if (item == null) return;
            pool.Enqueue(item);
        }

        public int Size => pool.Count;

        private readonly ConcurrentQueue<T> pool = new ConcurrentQueue<T>();
    }
}
