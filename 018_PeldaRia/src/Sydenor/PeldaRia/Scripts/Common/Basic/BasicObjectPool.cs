/*
 * Recycles items through a concurrent queue: returned items wait there and are reset when taken
 * again, and a fresh instance is created whenever the queue is empty.
 */
using System;
using System.Collections.Concurrent;

using Sydenor.PeldaRia.Scripts.Common;

namespace Sydenor.PeldaRia.Scripts.Common.Basic
{
    public class BasicObjectPool<T> : IObjectPool<T> where T : IObjectPoolItem
    {
        public void Dispose()
        {
            // Only drops the queued references; items are not disposed or reset here.
            pool.Clear();
        }

        public T Get()
        {
            if (pool.TryDequeue(out T item))
            {
                // Reset runs on reuse rather than on Return, so queued items keep their old state
                // until handed out.
                item.Reset();

                return item;
            }

            // Needs a public parameterless constructor on T, and new instances skip Reset.
            return Activator.CreateInstance<T>();
        }

        public void Return(T item)
        {
            if (item is null)
            {
                return;
            }

            // The queue has no size limit, so each call adds one entry.
            pool.Enqueue(item);
        }

        public Int32 Size
        {
            get
            {
                return pool.Count;
            }
        }

        readonly ConcurrentQueue<T> pool = new ConcurrentQueue<T>();
    }
}
