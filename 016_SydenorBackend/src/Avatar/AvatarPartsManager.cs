/*
 * Serves the avatar part catalogue and the gender list from two persisted, string-keyed caches,
 * each read through a single fixed item id. It also reacts to language changes by refreshing or
 * invalidating those caches. Both caches are built in the constructor with the same lifetime,
 * validity, persistence and startup-invalidation settings. Fetching is delegated to item providers
 * that wrap the avatar client. Single-part lookups load the whole catalogue and search it by id.
 * Clearing and language handling catch and log failures instead of rethrowing them.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.Avatar.CacheItemProvider;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Cache;
using Sydenor.Backend.Cache.Model;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Utils.DateTimeHelper;
using PeldaRia.Logging;

namespace Sydenor.Backend.Avatar
{
    public class AvatarPartsManager : EventAggregatorSubscriber, IAvatarPartsManager, IHandle<BasicSelectedLanguageChangedMessage>
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        private const string PartsCacheName = "avatar_parts";
        public const string AllPartsItemId = "all_parts_id";
        /// <summary>
        /// Items are kept for two days but count as valid for only one day, or one minute when
        /// development settings force API refreshes, so the validity window is always shorter than
        /// the lifetime.
        /// </summary>
        private static readonly TimeSpan AssetPartsLifeTime = TimeSpan.FromDays(2);
        private static readonly TimeSpan AssetPartsItemValidityTime = AppConfig.Development.AlwaysRefreshFromApi
            ? TimeSpan.FromMinutes(1)
            : TimeSpan.FromDays(1);

        private const string GenderCacheName = "gender";
        private const string AllGenderItemId = "all_genders";
        private readonly ISydenorCache<AllAvatarPartsData> partsCache;
        private readonly ISydenorCache<AllAvatarGendersData> gendersCache;

        /// <summary>
        /// Debug messages are written only when NLog debug level is on and the avatar debug switch
        /// is also set.
        /// </summary>
        private static bool Debug => Log.IsDebugEnabled && AppConfig.Debug.DebugAvatar;

        /// <summary>
        /// All three dependencies are checked for null before either cache is built, so a missing
        /// one fails construction rather than a later read.
        /// </summary>
        public AvatarPartsManager(
            IBffAvatarClient avatarClient,
            ICurrentDateTimeProvider currentDateTimeProvider,
            ISydenorCacheBuilderFactory cacheBuilderFactory) : base(null, true)
        {
            if (avatarClient == null) throw new ArgumentNullException(nameof(avatarClient));
            if (currentDateTimeProvider == null) throw new ArgumentNullException(nameof(currentDateTimeProvider));
            if (cacheBuilderFactory == null) throw new ArgumentNullException(nameof(cacheBuilderFactory));

            // The lambda receives the cache's setup and creates the provider that fetches the
            // parts item, so the provider and the cache share that setup.
            partsCache = cacheBuilderFactory
                .GetStringCacheBuilder(PartsCacheName,
                    setup => new AvatarPartsCacheItemProvider(avatarClient, currentDateTimeProvider, setup))
                .WithoutUser()
                .WithDefaultLifeTime(AssetPartsLifeTime)
                .WithDefaultItemTimeValidity(AssetPartsItemValidityTime)
                .WithoutSizeLimitation()
                .WithoutCleanUpOnStart()
                .WithPersisting()
                .WithInvalidateDataOnStartUp()
                .WithPersistenceParents("garage")
                .Build();

            gendersCache = cacheBuilderFactory
                .GetStringCacheBuilder(GenderCacheName,
                    setup => new AvatarGenderCacheItemProvider(avatarClient, currentDateTimeProvider, setup))
                .WithoutUser()
                .WithDefaultLifeTime(AssetPartsLifeTime)
                .WithDefaultItemTimeValidity(AssetPartsItemValidityTime)
                .WithoutSizeLimitation()
                .WithoutCleanUpOnStart()
                .WithPersisting()
                .WithInvalidateDataOnStartUp()
                .WithPersistenceParents("garage")
                .Build();
        }

        public Task<AllAvatarPartsData> GetAllAvailablePartsAsync(CancellationToken ct = default)
        {
            return partsCache.GetAsync(AllPartsItemId, ct);
        }

        public AllAvatarPartsData GetAllAvailableParts()
        {
            return partsCache.Get(AllPartsItemId);
        }

        /// <summary>
        /// Returns null when the catalogue is null or no part has the given id; if several parts
        /// share an id, the first in catalogue order wins.
        /// </summary>
        public async Task<PartDetailData> GetPartAsync(string partId, CancellationToken ct = default)
        {
            AllAvatarPartsData allParts = await GetAllAvailablePartsAsync(ct);
            return allParts?.Parts.FirstOrDefault(x => x.Id == partId);
        }

        public PartDetailData GetPart(string partId)
        {
            AllAvatarPartsData allParts = GetAllAvailableParts();
            return allParts?.Parts.FirstOrDefault(x => x.Id == partId);
        }

        public Task<AllAvatarGendersData> GetAllGendersAsync(CancellationToken ct = default)
        {
            return gendersCache.GetAsync(AllGenderItemId, ct);
        }

        /// <summary>
        /// Genders are deleted before parts; if the genders delete throws, the parts cache is left
        /// untouched and the failure is only logged as a warning.
        /// </summary>
        public async Task ClearAsync()
        {
            if (Debug)
                Log.Debug("Try to clear common avatar parts caches");
            try
            {
                await gendersCache.DeleteAllAsync();
                await partsCache.DeleteAllAsync();
                Log.Info("Common avatar parts caches were cleared");
            }
            catch (Exception e)
            {
                Log.Warn(e, "common avatar parts caches can not be cleared, cause: {Message}", e.Message);
            }
        }

        /// <summary>
        /// Handle returns void, so the work is awaited inside an async void method.
        /// LanguageChangedHandling wraps its work in a try that catches every exception, so
        /// failures are logged instead of escaping from this handler.
        /// </summary>
        public async void Handle(BasicSelectedLanguageChangedMessage message)
        {
            await LanguageChangedHandling(message);
        }

        private async Task LanguageChangedHandling(BasicSelectedLanguageChangedMessage message)
        {
            try
            {
                if (Debug)
                    Log.Debug("Try to invalidate of avatar parts data");
                // With a logged-in user the catalogue item is force-refreshed right away. Without
                // one, the whole parts cache is only invalidated.
                if (message.UserLogged)
                {
                    await partsCache.GetForceRefreshAsync(AllPartsItemId);
                }
                else
                {
                    await partsCache.InvalidateAllAsync();
                }
                
                // The genders cache is invalidated in both cases, and only after the parts step
                // has completed without throwing.
                await gendersCache.InvalidateAllAsync();
                Log.Info("Invalidating of avatar parts data finished");
            }
            catch (Exception e)
            {
                Log.Warn(e, "Invalidating of avatar parts data fail, cause: {Message}", e.Message);
            }
        }
    }
}
