/*
 * Holds the current user's subscription, read through a cache with a 14-day lifetime and no size
 * limit whose provider fetches from the subscription client. Each load wraps the cached data in a
 * new UserSubscription, aged by its download stamp and carrying the device allowance. It then
 * stores that instance and publishes UserSubscriptionUpdatedMessage when it differs from the
 * previous one. Mandatory data counts as ready after the first successful load. Initialization and
 * both message handlers force a fresh fetch, and the handlers run it in the background and log
 * errors.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using Caliburn.Micro;
using JetBrains.Annotations;
using NLog;
using Sydenor.Backend.Auth.AuthService;
using Sydenor.Backend.Cache;
using Sydenor.Backend.Event.ServerTimeSynchronization;
using Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Messages.EntityUpdate;
using Sydenor.Backend.Settings;
using Sydenor.Backend.User.Subscription.Cache;
using Sydenor.Backend.User.Subscription.DataContainer;
using Sydenor.Backend.User.Subscription.Model;
using Sydenor.Backend.User.Util;
using Sydenor.Backend.Utils;
using Sydenor.Backend.Utils.DateTimeHelper;
using PeldaRia.Logging;
using PeldaRia.Utils.Clocks;
using PeldaRia.Utils.Threading;

namespace Sydenor.Backend.User.Subscription
{
    [UsedImplicitly]
    public class UserSubscriptionManager : EventAggregatorSubscriber, IUserSubscriptionManager, IUserMandatoryDataLoader,
                                           IHandle<SubscriptionInitializedMessage>,
                                           IHandle<ServerTimeSynchronizedMessage>
    {
        #region Constants

        private const string SubscriptionCacheName = "subscription_cache";

        private static readonly TimeSpan SubscriptionCacheLifeTime = TimeSpan.FromDays(14);

        /// <summary>
        /// The validity is fixed once, when the type is initialized: 5 seconds when the development
        /// flag asks to always refresh from the API, otherwise 5 minutes.
        /// </summary>
        private static readonly TimeSpan SubscriptionCacheValidity = AppConfig.Development.AlwaysRefreshFromApi
                                                                         ? TimeSpan.FromSeconds(5)
                                                                         : TimeSpan.FromMinutes(5);

        private static readonly ILogger Log = SydenorLogger.GetLogger();

        #endregion

        #region private fields

        private readonly IClock monotonicClock;
        private readonly ISydenorCache<UserSubscriptionOverviewData> subscriptionCache;
        private readonly IDeviceSubscriptionManager deviceSubscriptionManager;

        #endregion

        #region Properties

        /// <summary>
        /// UserSubscription is only ever set to a newly built instance, so once ready this stays
        /// true. Clearing the cache does not reset it.
        /// </summary>
        public bool MandatoryDataReady => UserSubscription != null;

        public UserSubscription UserSubscription { get; private set; }

        #endregion

        #region Constructors

        public UserSubscriptionManager(
            IBffSubscriptionClient subscriptionClient,
            IOAuthTokenProvider oAuthTokenProvider,
            IDeviceSubscriptionManager deviceSubscriptionManager,
            ICurrentDateTimeProvider dateTimeProvider,
            IClock clock,
            ISydenorCacheBuilderFactory cacheBuilderFactory)
            : base(null, true)
        {
            this.deviceSubscriptionManager = deviceSubscriptionManager ?? throw new ArgumentNullException(nameof(deviceSubscriptionManager));
            this.monotonicClock = clock ?? throw new ArgumentNullException(nameof(clock));

            // The provider gets the same clock instance this class uses, which keeps the download
            // stamps comparable with monotonicClock.Now.
            this.subscriptionCache = cacheBuilderFactory.GetStringCacheBuilder(
                                                            SubscriptionCacheName,
                                                            setup => new SubscriptionCacheItemProvider(
                                                                setup,
                                                                subscriptionClient,
                                                                dateTimeProvider,
                                                                monotonicClock))
                                                        .WithFirebaseUid(oAuthTokenProvider.FirebaseUid)
                                                        .WithDefaultLifeTime(SubscriptionCacheLifeTime)
                                                        .WithDefaultItemTimeValidity(SubscriptionCacheValidity)
                                                        .WithoutSizeLimitation()
                                                        .Build();
        }

        #endregion

        #region Methods

        public async Task<bool> MandatoryDataInit(CancellationToken ct)
        {
            try
            {
                // If the fetch or the device check throws, the catch returns false and
                // UserSubscription keeps its earlier value.
                await GetUserSubscriptionAsync(forceFresh: true);

                return true;
            }
            catch (Exception e)
            {
                Log.Error(e, "Mandatory data cannot be loaded, cause: {Message}", e.Message);

                return false;
            }
        }

        public async Task<UserSubscription> GetUserSubscriptionAsync(bool forceFresh = false)
        {
            // The cache name doubles as the item key. It equals
            // SubscriptionCacheItemProvider.SubscriptionCacheItemId, and the provider rejects any
            // other key.
            UserSubscriptionOverviewData result = forceFresh
                                                      ? await this.subscriptionCache.GetForceRefreshAsync(SubscriptionCacheName)
                                                      : await this.subscriptionCache.GetAsync(SubscriptionCacheName);

            var isDeviceAllowed = await this.deviceSubscriptionManager.GetDeviceAllowedAsync();

            // The offset is the age of the cached data, for example clock at 1300 s minus stamp
            // 1000 s gives 300 s.
            var initialOffset = this.monotonicClock.Now - result.DownloadTimestamp;
            var actualUserSubscription = new UserSubscription(result, this.monotonicClock, initialOffset, isDeviceAllowed);

            // Equals(null) is false, so the first load always publishes. For the same cached data
            // the old and new instances agree. Example: with 3600 s stamped at 1000 s, an instance
            // built at 1300 s (offset 300) and one built at 1500 s (offset 500) both give 3100 s
            // at 1500 s. A fresh download therefore changes the result only when the data differs.
            var subscriptionChanged = !actualUserSubscription.Equals(this.UserSubscription);
            // The property is assigned before publishing, so synchronous handlers that read it see
            // the new value.
            this.UserSubscription = actualUserSubscription;
            if (subscriptionChanged)
                this.messenger.PublishOnCurrentThread(new UserSubscriptionUpdatedMessage(actualUserSubscription));

            return this.UserSubscription;
        }

        public void ClearCachedData()
        {
            // The invalidation task goes to AsyncCall instead of being awaited, so this returns at
            // once.
            this.subscriptionCache.InvalidateAllAsync().AsyncCall();
        }

        #endregion

        #region Event Callback

        void IHandle<SubscriptionInitializedMessage>.Handle(SubscriptionInitializedMessage message)
        {
            Log.Info("Received {MessageName}, refreshing the subscription", nameof(SubscriptionInitializedMessage));

            // Runs the forced reload in the background, and its errors are logged inside
            // TrySubscriptionForceReload.
            this.TrySubscriptionForceReload().AsyncCall();
        }

        void IHandle<ServerTimeSynchronizedMessage>.Handle(ServerTimeSynchronizedMessage message)
        {
            Log.Info("Received {MessageName}, refreshing the subscription", nameof(ServerTimeSynchronizedMessage));

            this.TrySubscriptionForceReload().AsyncCall();
        }

        /// <summary>
        /// Catches and logs every exception so that nothing escapes from the background calls made
        /// by the two handlers.
        /// </summary>
        private async Task TrySubscriptionForceReload()
        {
            try
            {
                await this.GetUserSubscriptionAsync(forceFresh: true);
            }
            catch (Exception exception)
            {
                Log.Warn(exception, "Call of {MethodName} ends with error", nameof(this.TrySubscriptionForceReload));
            }
        }

        #endregion
    }
}
