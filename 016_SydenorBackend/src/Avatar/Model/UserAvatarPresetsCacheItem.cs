/*
 * An internal typed cache item holding UserAvatarPresetsData under a string key. It is built from
 * fresh settings or from an existing item's settings with a new value.
 */
using Sydenor.Backend.Cache;
using Sydenor.Backend.Cache.Model;

namespace Sydenor.Backend.Avatar.Model
{
    class UserAvatarPresetsCacheItem:BasicCacheItem<SydenorCacheStringKey,UserAvatarPresetsData>
    {
        public UserAvatarPresetsCacheItem(SydenorCacheItemSettings<SydenorCacheStringKey> itemSettings, UserAvatarPresetsData value) : base(itemSettings, value)
        {
        }

        public UserAvatarPresetsCacheItem(ISydenorCacheItem<SydenorCacheStringKey> oldItem, UserAvatarPresetsData value) : base(oldItem, value)
        {
        }
    }
}
