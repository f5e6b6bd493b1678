/*
 * Builds a cache of T values with string keys. The constructor creates a composite builder over
 * SydenorCacheStringKey with the item-provider factory and the cancellation, clock and metrics
 * services. Build asks that builder for the composite cache and wraps it in
 * BasicSydenorAppStringKeyCache, returned as ISydenorCache<T>.
 */
using System;
using Sydenor.Backend.Cache.Common;
using Sydenor.Backend.Cache.Model;
using Sydenor.Backend.Cache.Provider;
using Sydenor.Backend.Common.Cancellation;
using Sydenor.Backend.Http.RequestManager;
using Sydenor.Backend.Logging.Metrics;
using Sydenor.Backend.Utils.DateTimeHelper;
using Sydenor.Http.Core;
using Sydenor.Http.Operation;

namespace Sydenor.Backend.Cache
{
    /// <summary>
    /// Fluent wrapper that fixes the key type to SydenorCacheStringKey; every With/Without call
    /// forwards to the composite builder and returns this, so calls can be chained in any order
    /// before Build.
    /// </summary>
    public class SydenorStringCacheBuilder<T>
    {
        private readonly SydenorCompositeCacheBuilder<SydenorCacheStringKey, T> builder;

        public SydenorStringCacheBuilder(
            SydenorCacheSetup initSetup,
            Func<SydenorCacheSetup, BaseCacheItemProvider<SydenorCacheStringKey, T>> itemProviderCreator,
            ICancellationTokenProvider cancellationTokenProvider,
            ICurrentDateTimeProvider currentDateTimeProvider,
            IMetricManager metricManager
        )
        {
            // The factory receives a SydenorCacheSetup, so it fits the setup-taking constructors
            // of the providers, such as BaseCacheItemProvider, which rejects a null setup.
            this.builder = new SydenorCompositeCacheBuilder<SydenorCacheStringKey, T>(
                initSetup,
                itemProviderCreator,
                cancellationTokenProvider,
                currentDateTimeProvider,
                metricManager
            );
        }

        public SydenorStringCacheBuilder<T> WithDefaultItemTimeValidity(TimeSpan itemTimeValidity)
        {
            this.builder.WithDefaultItemTimeValidity(itemTimeValidity);
            return this;
        }

        public SydenorStringCacheBuilder<T> WithTotalSize(long totalSize)
        {
            this.builder.WithTotalSize(totalSize);
            return this;
        }

        public SydenorStringCacheBuilder<T> WithoutSizeLimitation()
        {
            this.builder.WithoutSizeLimitation();
            return this;
        }

        public SydenorStringCacheBuilder<T> WithFirebaseUid(string firebaseUid)
        {
            this.builder.WithFirebaseUid(firebaseUid);
            return this;
        }

        public SydenorStringCacheBuilder<T> WithoutUser()
        {
            this.builder.WithoutUser();
            return this;
        }

        public SydenorStringCacheBuilder<T> WithDefaultLifeTime(TimeSpan defaultLifeTime)
        {
            this.builder.WithDefaultLifeTime(defaultLifeTime);
            return this;
        }

        public SydenorStringCacheBuilder<T> WithForceRefreshTimeLimit(TimeSpan forceRefreshTimeLimit)
        {
            this.builder.WithForceRefreshTimeLimit(forceRefreshTimeLimit);
            return this;
        }

        public SydenorStringCacheBuilder<T> WithName(string name)
        {
            this.builder.WithName(name);
            return this;
        }

        /// <summary>
        /// Because of params, callers can list parent names inline; with no arguments an empty
        /// array is forwarded.
        /// </summary>
        public SydenorStringCacheBuilder<T> WithPersistenceParents(params string[] parents)
        {
            this.builder.WithPersistenceParents(parents);
            return this;
        }

        public SydenorStringCacheBuilder<T> WithCleanUpOnStart()
        {
            this.builder.WithCleanUpOnStart();
            return this;
        }

        public SydenorStringCacheBuilder<T> WithoutCleanUpOnStart()
        {
            this.builder.WithoutCleanUpOnStart();
            return this;
        }

        public SydenorStringCacheBuilder<T> WithPersisting()
        {
            this.builder.WithPersisting();
            return this;
        }

        public SydenorStringCacheBuilder<T> WithoutPersisting()
        {
            this.builder.WithoutPersisting();
            return this;
        }

        public SydenorStringCacheBuilder<T> WithInvalidateDataOnStartUp()
        {
            this.builder.WithInvalidateDataOnStartUp();
            return this;
        }

        public SydenorStringCacheBuilder<T> WithoutInvalidateDataOnStartUp()
        {
            this.builder.WithoutInvalidateDataOnStartUp();
            return this;
        }

        /// <summary>
        /// Selects batched saving of the item list, as done by
        /// SydenorCacheMetaDataHeavyLoadFileProvider, for caches that change often.
        /// </summary>
        public SydenorStringCacheBuilder<T> WithHeavyLoad()
        {
            this.builder.WithHeavyLoad();
            return this;
        }

        public ISydenorCache<T> Build()
        {
            // BuildComposite runs again on each Build call. Options set after one Build therefore
            // still reach the builder used by the next, and every call returns a new wrapper.
            var composite = this.builder.BuildComposite();
            return new BasicSydenorAppStringKeyCache<T>(composite);
        }
    }
}
