/*
 * A typed cache item holding a UserAvatarSetup under a string key. It is built from fresh settings
 * or from an existing item's settings with a new value.
 */
using Sydenor.Backend.Cache;
using Sydenor.Backend.Cache.Model;

namespace Sydenor.Backend.Avatar.Model
{
    public class UserAvatarSetupCacheItem:BasicCacheItem<SydenorCacheStringKey,UserAvatarSetup>
    {
        public UserAvatarSetupCacheItem(SydenorCacheItemSettings<SydenorCacheStringKey> itemSettings, UserAvatarSetup value) : base(itemSettings, value)
        {
        }

        public UserAvatarSetupCacheItem(ISydenorCacheItem<SydenorCacheStringKey> oldItem, UserAvatarSetup value) : base(oldItem, value)
        {
        }
    }
}
