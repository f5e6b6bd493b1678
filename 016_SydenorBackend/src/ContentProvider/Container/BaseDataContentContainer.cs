/*
 * Holds one data item with its address. Data passed as null to the constructor can be supplied
 * later through SetData, but only once: as soon as Data holds a value, SetData throws
 * InvalidOperationException.
 */
using System;
using Sydenor.Backend.ContentProvider.Model;

namespace Sydenor.Backend.ContentProvider.Container
{
    public abstract class BaseDataContentContainer<T> : IDataContentContainer<T> where T : IContentData
    {
        public T Data { get; private set; }

        public IAddressable Address { get; }

        protected BaseDataContentContainer(IAddressable address, T data)
        {
            Address = address;
            Data = data;
        }

        public void SetData(T data)
        {
            if (Data != null)
            {
                throw new InvalidOperationException("The data cannot be re-set since once initialized.");
            }
            
            Data = data;
        }
    }
}
