using Sydenor.Backend.Cache;
using Sydenor.Backend.Cache.Model;
using SoldeTia.Bff.Model.Response.UserStatistics;

namespace Sydenor.Backend.User.Statistics.Cache
{
    /// <summary>
    /// Cache item representing user statistics.
    /// </summary>
    public class UserStatisticsCacheItem : BasicCacheItem<SydenorCacheStringKey, UserStatisticsContractData>
    {
        /// <summary>
        /// Creates a cache item describing user statistics.
        /// </summary>
        /// <param name="itemSettings"></param>
        /// <param name="value"></param>
        public UserStatisticsCacheItem(SydenorCacheItemSettings<SydenorCacheStringKey> itemSettings, UserStatisticsContractData value) : base(itemSettings, value)
        {
        }

        /// <summary>
        /// Copy constructor, intended for new data revisions.
        /// </summary>
        /// <param name="oldItem"></param>
        /// <param name="value"></param>
        public UserStatisticsCacheItem(ISydenorCacheItem<SydenorCacheStringKey> oldItem, UserStatisticsContractData value) : base(oldItem, value)
        {
        }
    }
}
