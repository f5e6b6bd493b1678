/*
 * Contract for pools that hand out and take back resettable items, and can be disposed as a whole.
 */
using System;

namespace Sydenor.PeldaRia.Scripts.Common
{
    public interface IObjectPool<T> : IDisposable where T : IObjectPoolItem
    {
        T Get();
        void Return(T item);

        Int32 Size { get; }
    }
}
