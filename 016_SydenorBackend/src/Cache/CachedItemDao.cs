/*
 * Persists cache values of type T through the storage manager inherited from BaseDao. Each value
 * is placed under a key built from the root path and the item's key string, and values are written
 * as JSON and, by default, read as JSON.
 */
using System;
using System.Linq;
using Sydenor.Backend.Storage;

namespace Sydenor.Backend.Cache
{
    public class CachedItemDao<T> : BaseDao, ICachedItemDao<T>
    {
        private readonly string daoRootPath;
        
        public CachedItemDao(string daoRootPath, IStorageManager storage = null) : base(storage)
        {
            this.daoRootPath = daoRootPath;
        }

        public override void RemoveAll()
        {
            storage.DeleteAll(daoRootPath);
        }

        public void SaveOrUpdate(ISydenorCacheKey id, T value)
        {
            storage.SaveJson(GetKey(id?.Key), value);
        }
        
        public T Get(ISydenorCacheKey id)
        {
            return Get(GetKey(id?.Key));
        }

        /// <summary>
        /// Virtual, so a subclass can change how a stored entry becomes T; the public Get goes
        /// through this method.
        /// </summary>
        protected virtual T Get(string cacheKey)
        {
            return storage.LoadJson<T>(cacheKey);
        }

        public bool Exists(ISydenorCacheKey id)
        {
            return Exists(id?.Key);
        }

        /// <summary>
        /// Works by listing the root's sub-keys and comparing them with the bare item key, so a
        /// null id does not throw here.
        /// </summary>
        private bool Exists(string id)
        {
            return storage.GetSubKeys(daoRootPath).Any(i => i == id);
        }
        
        public void Delete(ISydenorCacheKey id)
        {
            storage.Delete(GetKey(id?.Key));
        }

        private string GetKey(string itemKey)
        {
            // For save, get and delete, a null id or an empty key string ends here as
            // ArgumentNullException.
            if (string.IsNullOrEmpty(itemKey)) throw new ArgumentNullException(nameof(itemKey));
            return StorageManager.CreateKey(daoRootPath, itemKey);
        }
    }
}
