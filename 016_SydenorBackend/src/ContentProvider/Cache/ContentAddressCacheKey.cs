using System;
using Sydenor.Backend.Cache.Model;

namespace Sydenor.Backend.ContentProvider.Cache
{
    /// <summary>
    /// Key of a loaded content container: its address and whether the load was forced.
    /// </summary>
    public sealed class ContentAddressCacheKey : BaseSydenorCacheKey
    {
        public ContentAddressCacheKey()
        {
        }

        public ContentAddressCacheKey(IAddressable address, bool forceLoad)
        {
            Address = address ?? throw new ArgumentNullException(nameof(address));
            ForceLoad = forceLoad;
            Key = string.Format("{0:A}|{1}", address, forceLoad ? "force" : "normal");
            SerializationData = Key;
        }

        public IAddressable Address { get; }

        public bool ForceLoad { get; }

        public override string Key { get; protected set; }

        public override void Init(string serializationData)
        {
            base.Init(serializationData);
            Key = serializationData;
        }

        /// <summary>
        /// True when both keys address the same content, whatever the load mode and the parameters
        /// that do not identify content (sorting, scrolling).
        /// </summary>
        public bool AddressesSameContentAs(ContentAddressCacheKey other)
        {
            if (other?.Address == null || Address == null)
            {
                return false;
            }

            return ContentContainerAddress.CommonExcludedParametersComparer.Equals(Address, other.Address);
        }
    }
}
