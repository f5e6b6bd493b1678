/*
 * Keeps the current user's statistics in a cache with one-hour item validity, whose provider
 * fetches them through the user client. GetUserStatisticsAsync returns the cached item only when
 * it shows some nonzero distance. Otherwise it drops the cache and returns null, and it also
 * returns null after logging any failure. An upload-finished message drops the cache so that the
 * next read fetches the statistics again.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Model.Response.UserStatistics;
using Caliburn.Micro;
using Sydenor.Backend.Cache;
using Sydenor.Backend.Utils.DateTimeHelper;
using PeldaRia.Logging;
using NLog;
using Sydenor.Backend.Activity;
using Sydenor.Backend.Activity.Upload;

namespace Sydenor.Backend.User.Statistics
{
    public class UserStatisticsManager : EventAggregatorSubscriber,
                                         IHandle<ActivityUploadStatusMessage>
    {
        #region Constants
        private const string CacheName = "user_statistics";

        private static readonly TimeSpan CacheValidity = TimeSpan.FromHours(1);

        private static readonly ILogger Log = SydenorLogger.GetLogger();
        #endregion

        #region Private fields

        private readonly ISydenorCache<UserStatisticsContractData> cache;

        #endregion

        public UserStatisticsManager(IBffUserClient userClient, ISydenorCacheBuilderFactory cacheBuilderFactory, ICurrentDateTimeProvider dateTimeProvider, string firebaseUid)
            : base(null, true)
        {
            if (cacheBuilderFactory == null) throw new ArgumentNullException(nameof(cacheBuilderFactory));
            if (dateTimeProvider == null) throw new ArgumentNullException(nameof(dateTimeProvider));
            if (string.IsNullOrEmpty(firebaseUid)) throw new ArgumentNullException(nameof(firebaseUid));

            // The builder gets the user id, the one-hour validity and the invalidate-on-start-up
            // option. The provider factory is passed as a delegate, so the builder creates the
            // provider from its own setup.
            this.cache = cacheBuilderFactory.GetStringCacheBuilder(
                                                CacheName,
                                                setup =>
                                                    new Cache.UserStatisticsCacheItemProvider(setup, userClient, dateTimeProvider))
                                            .WithFirebaseUid(firebaseUid)
                                            .WithDefaultItemTimeValidity(CacheValidity)
                                            .WithInvalidateDataOnStartUp()
                                            .Build();
        }

        #region Methods

        public async Task<UserStatisticsContractData> GetUserStatisticsAsync(CancellationToken ct = default)
        {
            try
            {
                // This fixed string is the only item key that this class reads. It is different
                // from the cache name.
                var result = await this.cache.GetAsync("user_statistics_cache_item", ct);
                if (result.CheckStatisticsCalculated())
                    return result;

                // All-zero or missing distance statistics are not kept for the hour, so every
                // later call asks the provider again until real numbers arrive.
                await this.cache.InvalidateAllAsync();

                return null;
            }
            catch (Exception e)
            {
                // Callers get null both on failure and when the statistics are not calculated yet,
                // so they cannot tell these two cases apart.
                Log.Warn(e, "Failed to get user statistics");
                return null;
            }
        }
        #endregion

        #region Event callbacks

        void IHandle<ActivityUploadStatusMessage>.Handle(ActivityUploadStatusMessage message)
        {
            if (message == null)
                return;
            
            // Messages without a local activity id are ignored.
            if (message.ActivityLocalId == Guid.Empty)
                return;

            // Only the Uploaded state triggers invalidation, and every other upload state leaves
            // the cache untouched.
            if (message.State == ActivityUploadState.Uploaded)
            {
                // The task is not awaited, so Handle returns before the invalidation finishes.
                this.cache.InvalidateAllAsync(); // Forcing cache invalidation to recalculate statistics
            }
        }
        #endregion
    }
}
