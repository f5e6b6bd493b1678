/*
 * A typed cache item holding AllAvatarPresetsData under a string key. It is built either from
 * fresh item settings or from an existing item's settings with a new value.
 */
using Sydenor.Backend.Cache;
using Sydenor.Backend.Cache.Model;

namespace Sydenor.Backend.Avatar.Model
{
    public class AllAvatarPresetsCacheItem:BasicCacheItem<SydenorCacheStringKey,AllAvatarPresetsData>
    {
        public AllAvatarPresetsCacheItem(SydenorCacheItemSettings<SydenorCacheStringKey> itemSettings, AllAvatarPresetsData value) : base(itemSettings, value)
        {
        }

        public AllAvatarPresetsCacheItem(ISydenorCacheItem<SydenorCacheStringKey> oldItem, AllAvatarPresetsData value) : base(oldItem, value)
        {
        }
    }
}
