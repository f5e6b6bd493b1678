/*
 * Wraps a weekly goals response as a cache entry under a string key, created either from item
 * settings or from an existing item whose value is replaced.
 */
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Cache;
using Sydenor.Backend.Cache.Model;

namespace Sydenor.Backend.WeeklyGoal.Cache
{
    public class WeeklyGoalCacheItem : BasicCacheItem<SydenorCacheStringKey, WeeklyGoalsContractData>
    {
        public WeeklyGoalCacheItem(SydenorCacheItemSettings<SydenorCacheStringKey> itemSettings, WeeklyGoalsContractData value)
            : base(itemSettings, value)
        {
        }

        public WeeklyGoalCacheItem(ISydenorCacheItem<SydenorCacheStringKey> oldItem, WeeklyGoalsContractData value)
            : base(oldItem, value)
        {
        }
    }
}
