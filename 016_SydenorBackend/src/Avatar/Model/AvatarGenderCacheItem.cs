/*
 * A typed cache item holding AllAvatarGendersData under a string key. It is built either from
 * fresh item settings or from an existing item's settings with a new value.
 */
using Sydenor.Backend.Cache;
using Sydenor.Backend.Cache.Model;

namespace Sydenor.Backend.Avatar.Model
{
    public class AvatarGenderCacheItem:BasicCacheItem<SydenorCacheStringKey,AllAvatarGendersData>
    {
        public AvatarGenderCacheItem(SydenorCacheItemSettings<SydenorCacheStringKey> itemSettings, AllAvatarGendersData value) : base(itemSettings, value)
        {
        }

        public AvatarGenderCacheItem(ISydenorCacheItem<SydenorCacheStringKey> oldItem, AllAvatarGendersData value) : base(oldItem, value)
        {
        }
    }
}
