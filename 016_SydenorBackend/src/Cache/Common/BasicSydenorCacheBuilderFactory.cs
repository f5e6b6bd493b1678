/*
 * Creates composite and string cache builders. Each is seeded with a new SydenorCacheSetup, the
 * caller's item-provider factory and the three services held here, then named through WithName.
 * The factory keeps no per-cache state, so every call returns an independent builder. The caller
 * finishes that builder with its With options and Build.
 */
using System;
using Sydenor.Backend.Cache.Model;
using Sydenor.Backend.Cache.Provider;
using Sydenor.Backend.Common.Cancellation;
using Sydenor.Backend.Logging.Metrics;
using Sydenor.Backend.Utils.DateTimeHelper;

namespace Sydenor.Backend.Cache.Common
{
    /// <summary>
    /// Hands out cache builders that share the app's cancellation, clock and metric services; each
    /// builder starts from a new setup carrying the cache name.
    /// </summary>
    public class BasicSydenorCacheBuilderFactory : ISydenorCacheBuilderFactory
    {
        private readonly ICancellationTokenProvider cancellationTokenProvider;
        private readonly ICurrentDateTimeProvider currentDateTimeProvider;
        private readonly IMetricManager metricManager;

        public BasicSydenorCacheBuilderFactory(
            ICancellationTokenProvider cancellationTokenProvider,
            ICurrentDateTimeProvider currentDateTimeProvider,
            IMetricManager metricManager)
        {
            // Only the clock and the metric manager are required. A null cancellation token
            // provider is accepted and passed on to every builder.
            this.cancellationTokenProvider = cancellationTokenProvider;
            this.currentDateTimeProvider = currentDateTimeProvider ?? throw new ArgumentNullException(nameof(currentDateTimeProvider));
            this.metricManager = metricManager ?? throw new ArgumentNullException(nameof(metricManager));
        }

        /// <summary>
        /// K must be a cache key type. The item-provider creator is not called here; it is handed
        /// to the builder, which supplies the setup it takes.
        /// </summary>
        public SydenorCompositeCacheBuilder<K, T> GetCompositeCacheBuilder<K, T>(
            string name,
            Func<SydenorCacheSetup, BaseCacheItemProvider<K, T>> itemProviderCreator)
            where K : ISydenorCacheKey
        {
            return new SydenorCompositeCacheBuilder<K, T>(
                    new SydenorCacheSetup(),
                    itemProviderCreator,
                    cancellationTokenProvider,
                    currentDateTimeProvider,
                    metricManager)
                .WithName(name);
        }

        /// <summary>
        /// Works like the composite builder, but the key is fixed to SydenorCacheStringKey for
        /// callers that key items by plain strings.
        /// </summary>
        public SydenorStringCacheBuilder<T> GetStringCacheBuilder<T>(
            string name,
            Func<SydenorCacheSetup, BaseCacheItemProvider<SydenorCacheStringKey, T>> itemProviderCreator)
        {
            return new SydenorStringCacheBuilder<T>(
                    new SydenorCacheSetup(),
                    itemProviderCreator,
                    cancellationTokenProvider,
                    currentDateTimeProvider,
                    metricManager)
                .WithName(name);
        }
    }
}
