/*
 * Supplies the subscription cache with data through its ResolveInternal override of the in-memory
 * provider base. It accepts only one fixed key, fetches the overview from the subscription client,
 * maps it to the local container and stamps it with the monotonic clock's current reading.
 * UserSubscriptionManager later subtracts that stamp from the same clock's time to age the expiry
 * counter.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using Sydenor.Backend.Cache.Model;
using Sydenor.Backend.Cache.Provider;
using Sydenor.Backend.User.Subscription.DataContainer;
using Sydenor.Backend.User.Util;
using Sydenor.Backend.Utils.DateTimeHelper;
using PeldaRia.Utils.Clocks;

namespace Sydenor.Backend.User.Subscription.Cache
{
    public class SubscriptionCacheItemProvider : SimpleInMemoryCacheItemProvider<SydenorCacheStringKey, UserSubscriptionOverviewData>
    {
        #region Constants

        public const string SubscriptionCacheItemId = "subscription_cache";

        #endregion

        #region Private fields

        private readonly IBffSubscriptionClient subscriptionClient;
        private readonly IClock clock;

        #endregion

        #region Constructors

        public SubscriptionCacheItemProvider(SydenorCacheSetup setup, IBffSubscriptionClient subscriptionClient, ICurrentDateTimeProvider currentDateTimeProvider, IClock clock) : base(
            currentDateTimeProvider, setup)
        {
            this.subscriptionClient = subscriptionClient ?? throw new ArgumentNullException(nameof(subscriptionClient));
            this.clock = clock ?? throw new ArgumentNullException(nameof(clock));
        }

        #endregion

        #region Methods

        protected override async Task<UserSubscriptionOverviewData> ResolveInternal(SydenorCacheStringKey id, CancellationToken ct)
        {
            // A null id, an id without a value, or any key other than "subscription_cache" throws.
            // That key must stay equal to the key the manager passes to the cache.
            if (id?.HasValue != true || id.Key != SubscriptionCacheItemId)
            {
                throw new ArgumentException($"Id: {id} is not supported");
            }

            UserSubscriptionOverviewData subscriptionData =
                (await this.subscriptionClient.GetUserSubscriptionOverview(ct))
               .Data
               .FromContractData();

            // The stamp comes from the same IClock instance that the manager reads later, so the
            // two readings share a time base. For example, a stamp of 1000 s read at 1300 s means
            // the data is 300 s old.
            subscriptionData.DownloadTimestamp = clock.Now;

            return subscriptionData;
        }

        #endregion
    }
}
