/*
 * Reads long term challenge data through a short-lived in-memory cache and registers the user for
 * a challenge through the Bff client. GetChallengeDataAsync returns null when the feature flag is
 * off or on any failure, logging by exception type instead of throwing. After a successful
 * registration it empties the cache and publishes LongTermChallengeRefreshedMessage, so listeners
 * reload fresh data rather than the cached copy.
 */
using Sydenor.Backend.LongTermChallenge.Model;
using PeldaRia.Logging;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Client.Model.Exceptions;
using SoldeTia.Bff.Model.Response;
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.Cache;
using Sydenor.Backend.Cache.Model;
using Sydenor.Backend.Cache.Provider;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Utils.DateTimeHelper;

namespace Sydenor.Backend.LongTermChallenge
{
    public class LongTermChallengeManager
    {
        private const string CacheName = "long_term_challenge_cache";
        private const string CacheItemId = "ltc_data";
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        private readonly IBffLongTermChallengeClient client;
        private readonly IEventAggregator messenger;
        private readonly IFeatureFlagManager featureFlagManager;

        private readonly ISydenorCache<LongTermChallengeContractData> cache;
        /// <summary>
        /// Cached data counts as valid for 10 seconds by default.
        /// </summary>
        private static readonly TimeSpan CacheValidityTime = TimeSpan.FromSeconds(10);

        public LongTermChallengeManager(IBffLongTermChallengeClient client, IEventAggregator messenger,
            ICurrentDateTimeProvider currentDateTimeProvider, ISydenorCacheBuilderFactory cacheBuilderFactory,
            IFeatureFlagManager featureFlagManager)
        {
            this.client = client;
            this.messenger = messenger;
            this.featureFlagManager = featureFlagManager;

            // The cache fetches items through LongTermChallengeCacheItemProvider with the same
            // client and date provider. It has no size limit and is not persisted, so each manager
            // instance starts with an empty cache.
            cache = cacheBuilderFactory.GetStringCacheBuilder<LongTermChallengeContractData>(
                    CacheName,
                    setup => new LongTermChallengeCacheItemProvider(client, currentDateTimeProvider, setup))
                .WithDefaultItemTimeValidity(CacheValidityTime)
                .WithoutSizeLimitation()
                .WithoutPersisting()
                .Build();
        }

        public async Task<LongTermChallengeData> GetChallengeDataAsync(CancellationToken ct = default)
        {
            // With the flag off, no cache lookup or network call is made.
            if (!featureFlagManager.GetBool(FeatureFlag.LongTermChallenge))
            {
                Log.Info("Long term challenge feature is not enabled.");
                return null;
            }

            try
            {
                var data = await cache.GetAsync(CacheItemId, ct);
                // The cached contract data is converted to the model again on every call.
                return LongTermChallengeConverter.ConvertToModel(data);
            }
            catch (OperationCanceledException)
            {
                // Cancellation is treated like any other miss and returns null instead of
                // propagating.
                return null;
            }
            catch (BffApiErrorException e)
            {
                // The specific Bff and HTTP catches have to precede the general Exception catch,
                // which C# requires for the narrower handlers to be reachable.
                Log.Warn("Service unavailable while loading long term challenge data. Status 503: {ErrorMessage}",
                    e.Message);
                return null;
            }
            catch (HttpRequestException e)
            {
                Log.Error(e, "HTTP request failed during long term challenge data retrieval: {ErrorMessage}",
                    e.Message);
                return null;
            }
            catch (Exception e)
            {
                Log.Error(e, "Unexpected error while loading long term challenge data: {ErrorMessage}", e.Message);
                return null;
            }
        }

        public async Task RegisterForChallengeAsync(string challengeId, CancellationToken ct = default)
        {
            try
            {
                await client.RegisterWithIdAsync(challengeId, ct);
                // The cache is emptied after registering, so the next read fetches the joined
                // state instead of an entry up to 10 seconds old.
                await cache.DeleteAllAsync();
                // Published only on success; every failure path below logs and returns without
                // notifying anyone.
                messenger.PublishOnBackgroundThread(new LongTermChallengeRefreshedMessage());
            }
            catch (BffApiErrorException e) // probably users state already synchronized and changed source and registers again on another client (TV/Phone)
            {
                // Any BffApiErrorException is logged as a warning and swallowed, whatever its
                // status.
                Log.Warn(
                    "Attempt to register for long term challenge failed because user is already registered. Status 409: {ErrorMessage}",
                    e.Message);
            }
            catch (HttpRequestException e)
            {
                Log.Error(e, "HTTP request failed during long term challenge registration: {ErrorMessage}", e.Message);
            }
            catch (Exception e)
            {
                Log.Error(e, "Unexpected error occurred while registering for long term challenge: {ErrorMessage}",
                    e.Message);
            }
        }
    }
}
