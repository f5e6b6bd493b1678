using System;
using Sydenor.Backend.Cache.Model;
using Sydenor.Backend.Cache.Provider;

namespace Sydenor.Backend.Cache
{
    public interface ISydenorCacheBuilderFactory
    {
        /// <summary>
        /// The item provider is built from the SydenorCacheSetup that the builder supplies, so it
        /// cannot exist before that setup.
        /// </summary>
        SydenorCompositeCacheBuilder<K,T> GetCompositeCacheBuilder<K,T>(
            string name, 
            Func<SydenorCacheSetup, BaseCacheItemProvider<K,T>> itemProviderCreator) 
            where K:ISydenorCacheKey;

        /// <summary>
        /// Shortcut for the composite builder with the key fixed to SydenorCacheStringKey.
        /// </summary>
        SydenorStringCacheBuilder<T> GetStringCacheBuilder<T>(string name, Func<SydenorCacheSetup, BaseCacheItemProvider<SydenorCacheStringKey, T>> itemProviderCreator);
    }
}
