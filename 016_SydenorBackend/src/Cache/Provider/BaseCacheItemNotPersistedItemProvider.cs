/*
 * Base for providers whose items are never kept in local storage: loading a stored item yields
 * null and deleting does nothing. Resolving, refreshing, updating and adding are left to
 * subclasses.
 */
using Sydenor.Backend.Cache.Model;
using Sydenor.Http.Operation;

namespace Sydenor.Backend.Cache.Provider
{
    public abstract class BaseCacheItemNotPersistedItemProvider<K, T> : BaseCacheItemProvider<K, T>
        where K : ISydenorCacheKey
    {
        protected BaseCacheItemNotPersistedItemProvider(SydenorCacheSetup setup) : base(setup)
        {
        }

        public override ISydenorCacheItem<K, T> Load(ISydenorCacheItem<K> itemDef)
        {
            return null;
        }

        public override void Delete(ISydenorCacheItem<K> item)
        {
            // do nothing
        }
    }
}
