/*
 * A typed cache item whose value is AllAvatarPartsData under a string key. It is built from fresh
 * settings or from an existing item's settings with a new value.
 */
using Sydenor.Backend.Cache;
using Sydenor.Backend.Cache.Model;

namespace Sydenor.Backend.Avatar.Model
{
    public class PartDetailCacheItem:BasicCacheItem<SydenorCacheStringKey,AllAvatarPartsData>
    {
        public PartDetailCacheItem(SydenorCacheItemSettings<SydenorCacheStringKey> itemSettings, AllAvatarPartsData value) : base(itemSettings, value)
        {
        }

        public PartDetailCacheItem(ISydenorCacheItem<SydenorCacheStringKey> oldItem, AllAvatarPartsData value) : base(oldItem, value)
        {
        }
    }
}
