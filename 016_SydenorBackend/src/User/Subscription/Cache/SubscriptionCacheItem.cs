/*
 * A cache entry holding a subscription overview under a string key. One constructor builds a new
 * entry from item settings, and the other builds a new data revision from an existing entry. Both
 * pass straight to the base class.
 */
using Sydenor.Backend.Cache;
using Sydenor.Backend.Cache.Model;
using Sydenor.Backend.User.Subscription.DataContainer;

namespace Sydenor.Backend.User.Subscription.Cache
{
    public class SubscriptionCacheItem : BasicCacheItem<SydenorCacheStringKey, UserSubscriptionOverviewData>
    {
        #region Constructor

        public SubscriptionCacheItem(SydenorCacheItemSettings<SydenorCacheStringKey> itemSettings, UserSubscriptionOverviewData value) : base(itemSettings, value)
        {
        }

        public SubscriptionCacheItem(ISydenorCacheItem<SydenorCacheStringKey> oldItem, UserSubscriptionOverviewData value) : base(oldItem, value)
        {
        }

        #endregion
    }
}
