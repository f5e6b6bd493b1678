/*
 * Reads cache entries with a caller-supplied string-to-T function instead of JSON, while saving,
 * deleting and existence checks stay as inherited.
 */
using System;
using Sydenor.Backend.Cache.Model;
using Sydenor.Backend.Storage;

namespace Sydenor.Backend.Cache
{
    public class CustomCacheItemDao<T> : CachedItemDao<T>
    {
        private readonly Func<string, T> deserializationFnc;

        private CustomCacheItemDao(string daoRootPath, Func<string, T> deserializationFnc, IStorageManager storage = null) : base(daoRootPath, storage)
        {
            this.deserializationFnc = deserializationFnc;
        }
        
        protected override T Get(string cacheKey)
        {
            return storage.Load(cacheKey, deserializationFnc);
        }

        /// <summary>
        /// This is the only way to construct one. The root path comes from the setup's relative
        /// cache path, and the storage argument is left null.
        /// </summary>
        public static CustomCacheItemDao<T> Create(SydenorCacheSetup setup, Func<string, T> deserializationFnc)
        {
            return new CustomCacheItemDao<T>(setup.GetCachePathRelative(), deserializationFnc);
        }
    }
}
