/*
 * Base for providers that keep item values through an item DAO. A supplied DAO is used as given;
 * otherwise one is made for the cache's relative path. Delete removes the item's entry by its key.
 */
using Sydenor.Backend.Cache.Model;

namespace Sydenor.Backend.Cache.Provider
{
    public abstract class BaseFileStorageCacheItemProvider<K, T> : BaseCacheItemProvider<K, T>
        where K : ISydenorCacheKey
    {
        protected BaseFileStorageCacheItemProvider(SydenorCacheSetup setup, ICachedItemDao<T> dao = null)
            : base(setup)
        {
            this.ItemDao = dao ?? new CachedItemDao<T>(setup.GetCachePathRelative());
        }

        public override void Delete(ISydenorCacheItem<K> item)
        {
            this.ItemDao.Delete(item.Id);
        }

        protected ICachedItemDao<T> ItemDao { get; }
    }
}
