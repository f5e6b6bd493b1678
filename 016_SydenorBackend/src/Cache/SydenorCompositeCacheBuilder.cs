/*
 * Collects cache settings fluently and builds a BasicSydenorAppCache from them. Each With or
 * Without call writes straight into one SydenorCacheSetup instance, either the one passed in or a
 * new one, and returns the builder for chaining; only the clean-up flag lives on the builder
 * itself. BuildComposite checks the name, chooses a metadata provider from the Persist and
 * HasHeavyLoad flags, calls the item provider factory with the finished setup and wires both into
 * the cache. The caller, the item provider and every cache built here all share that one setup
 * object.
 */
using System;
using System.Linq;
using Sydenor.Backend.Cache.Model;
using Sydenor.Backend.Cache.Provider;
using Sydenor.Backend.Common.Cancellation;
using Sydenor.Backend.Logging.Metrics;
using Sydenor.Backend.Utils.DateTimeHelper;
using PeldaRia.Utils.Threading;

namespace Sydenor.Backend.Cache
{
    public class SydenorCompositeCacheBuilder<K, T> where K : ISydenorCacheKey
    {
        private Func<SydenorCacheSetup, BaseCacheItemProvider<K, T>> itemProviderCreator;
        private readonly SydenorCacheSetup setup;

        /// <summary>
        /// Kept on the builder rather than in the setup, because only BuildComposite acts on it.
        /// </summary>
        private bool cleanUpOnStartUp;
        private readonly ICancellationTokenProvider cancellationTokenProvider;
        private readonly ICurrentDateTimeProvider currentDateTimeProvider;
        private readonly IMetricManager metricManager;
        
        public SydenorCompositeCacheBuilder(
            SydenorCacheSetup initSetup, 
            Func<SydenorCacheSetup, BaseCacheItemProvider<K, T>> itemProviderCreator, 
            ICancellationTokenProvider cancellationTokenProvider, 
            ICurrentDateTimeProvider currentDateTimeProvider, 
            IMetricManager metricManager)
        {
            this.itemProviderCreator = itemProviderCreator;
            this.cancellationTokenProvider = cancellationTokenProvider;
            this.currentDateTimeProvider = currentDateTimeProvider;
            this.metricManager = metricManager;
            // A supplied setup is changed in place, not copied, so the caller sees every change
            // made through the builder.
            setup = initSetup ?? new SydenorCacheSetup();
        }
        
        public SydenorCompositeCacheBuilder<K, T> WithDefaultItemTimeValidity(TimeSpan itemTimeValidity)
        {
            setup.DefaultItemValidityTime = itemTimeValidity;
            return this; 
        }

        public SydenorCompositeCacheBuilder<K, T> WithTotalSize(long totalSize)
        {
            setup.TotalSize = totalSize;
            return this;
        }

        /// <summary>
        /// Zero is the value this builder writes for the no-size-limit option.
        /// </summary>
        public SydenorCompositeCacheBuilder<K, T> WithoutSizeLimitation()
        {
            setup.TotalSize = 0;
            return this;
        }

        public SydenorCompositeCacheBuilder<K, T> WithFirebaseUid(string firebaseUid)
        {
            setup.FirebaseUid = firebaseUid;
            return this;
        }

        public SydenorCompositeCacheBuilder<K, T> WithoutUser()
        {
            setup.FirebaseUid = null;
            return this;
        }

        public SydenorCompositeCacheBuilder<K, T> WithDefaultLifeTime(TimeSpan defaultLifeTime)
        {
            setup.DefaultItemLifeTime = defaultLifeTime;
            return this;
        }
        public SydenorCompositeCacheBuilder<K, T> WithForceRefreshTimeLimit(TimeSpan forceRefreshTimeLimit)
        {
            setup.ForceRefreshTimeLimit = forceRefreshTimeLimit;
            return this;
        }

        public SydenorCompositeCacheBuilder<K, T> WithName(string name)
        {
            // An empty name is rejected the same way as null, with ArgumentNullException, because
            // the build step requires a name.
            if (string.IsNullOrEmpty(name)) 
                throw new ArgumentNullException(nameof(name));
            
            setup.Name = name;
            return this;
        }

        public SydenorCompositeCacheBuilder<K, T> WithPersistenceParents(params string[] parents)
        {
            if (parents == null) 
                throw new ArgumentNullException(nameof(parents));
            
            // Each entry must be non-empty. The array reference is stored as it is, so later
            // changes the caller makes to that array reach the setup.
            if (parents.Any(string.IsNullOrEmpty)) 
                throw new ArgumentNullException("None of parents names must not be null or empty!");
            
            setup.ParentDirs = parents;
            return this;
        }

        public SydenorCompositeCacheBuilder<K, T> WithCleanUpOnStart()
        {
            cleanUpOnStartUp = true;
            return this;
        }

        public SydenorCompositeCacheBuilder<K, T> WithoutCleanUpOnStart()
        {
            cleanUpOnStartUp = false;
            return this;
        }

        public SydenorCompositeCacheBuilder<K, T> WithPersisting()
        {
            setup.Persist = true;
            return this;
        }

        public SydenorCompositeCacheBuilder<K, T> WithoutPersisting()
        {
            setup.Persist = false;
            return this;
        }

        public SydenorCompositeCacheBuilder<K, T> WithInvalidateDataOnStartUp()
        {
            setup.InvalidateDataOnStartUp = true;
            return this;
        }

        public SydenorCompositeCacheBuilder<K, T> WithoutInvalidateDataOnStartUp()
        {
            setup.InvalidateDataOnStartUp = false;
            return this;
        }
        
        public SydenorCompositeCacheBuilder<K, T> WithHeavyLoad()
        {
            setup.HasHeavyLoad = true;
            return this;
        }
        

        public ISydenorCache<K, T> BuildComposite()
        {
            if (itemProviderCreator is null) throw new ArgumentNullException(nameof(itemProviderCreator));
            // Name is the only required setting; every other option can stay at the setup's
            // defaults.
            if (setup is null || string.IsNullOrEmpty(setup.Name)) throw new ArgumentNullException(nameof(setup.Name));

            ISydenorCacheMetaDataProvider metaDataProvider;
            // Persist selects file-backed metadata, with a separate provider when HasHeavyLoad is
            // also set. Without Persist the memory provider is used, and HasHeavyLoad does not
            // affect this choice.
            if (setup.Persist)
            {
                if (setup.HasHeavyLoad)
                    metaDataProvider = new SydenorCacheMetaDataHeavyLoadFileProvider();    
                else
                    metaDataProvider = new SydenorCacheMetaDataFileProvider();    
            }
            else 
                metaDataProvider = new SydenorCacheMetaDataMemoryProvider(); 
                
            
            // The item provider is created only at this point, so it receives the setup with all
            // earlier builder calls applied.
            var itemProvider = itemProviderCreator(setup);
            var cache = new BasicSydenorAppCache<K, T>(setup, itemProvider, metaDataProvider, cancellationTokenProvider, currentDateTimeProvider, metricManager);

            if (cleanUpOnStartUp)
            {
                // The clean-up task is handed to AsyncCall rather than awaited, because this
                // method is synchronous.
                cache.CleanUpAsync().AsyncCall();
            }

            return cache;
        }
    }
}
