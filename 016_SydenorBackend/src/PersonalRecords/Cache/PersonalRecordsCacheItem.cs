/*
 * Cache entry holding an array of personal record data under a string key, built either from fresh
 * item settings or from a previous item plus a new value.
 */
using Sydenor.Backend.Cache;
using Sydenor.Backend.Cache.Model;
using Sydenor.Backend.PersonalRecords.Model.DataContainer;

namespace Sydenor.Backend.PersonalRecords.Cache
{
    public class PersonalRecordsCacheItem : BasicCacheItem<SydenorCacheStringKey, PersonalRecordData[]>
    {
        public PersonalRecordsCacheItem(SydenorCacheItemSettings<SydenorCacheStringKey> itemSettings, PersonalRecordData[] value) : base(itemSettings, value)
        {
        }
        
        public PersonalRecordsCacheItem(ISydenorCacheItem<SydenorCacheStringKey> oldItem, PersonalRecordData[] value) : base(oldItem, value)
        {
        }
    }
}
