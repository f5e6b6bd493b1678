/*
 * Typed cache entry holding club detail contract data under a string key. One constructor forwards
 * fresh item settings to BasicCacheItem; the other builds the entry from an existing item with a
 * new value.
 */
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Cache;
using Sydenor.Backend.Cache.Model;

namespace Sydenor.Backend.Social.Club.Cache
{
    public class ClubDetailCacheItem : BasicCacheItem<SydenorCacheStringKey, ClubDetailContractData>
    {
        public ClubDetailCacheItem(SydenorCacheItemSettings<SydenorCacheStringKey> itemSettings, ClubDetailContractData value) : base(itemSettings, value)
        {
        }
        
        public ClubDetailCacheItem(ISydenorCacheItem<SydenorCacheStringKey> oldItem, ClubDetailContractData value) : base(oldItem, value)
        {
        }
    }
}
