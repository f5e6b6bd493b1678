using System;

namespace PeldaRia.Common
{
    /// <summary>
    /// Pooled objects implement this so the pool can clear their state before reuse.
    /// </summary>
    public interface IObjectPoolItem
    {
        /// <summary>
        /// Any fields of the object that are altered at runtime through usage should be
        /// reset within the Reset method.
        /// </summary>
        void Reset();
    }
    
    /// <summary>
    /// Get never yields null from an empty pool; Return ignores null items.
    /// </summary>
    public interface IObjectPool<T> : IDisposable where T : IObjectPoolItem
    {
        T Get();
        void Return(T item);
        int Size { get; }
    }
}
