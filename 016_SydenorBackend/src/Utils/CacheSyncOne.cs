/*
 * Wraps CacheSync for a single value by routing every call to one constant key, true. The adapters
 * drop the key and the token, so refreshes started here cannot be cancelled and GetFreshAsync's
 * default token has no effect.
 */
using System;
using System.Threading.Tasks;

namespace Sydenor.Backend.Utils
{
    public class CacheSyncOne<TResult>
    {
        private const bool Key = true;
        private readonly CacheSync<bool, TResult> cacheSync;

        public CacheSyncOne(Func<TResult> fromCache, Func<Task<TResult>> fromApiAsync, TimeSpan interval)
        {
            // Both lambdas ignore the bool key, since only one entry ever exists.
            cacheSync = new CacheSync<bool, TResult>((k) => fromCache(), (k, token) => fromApiAsync(), interval);
        }

        public DateTime InvalidTimestamp => cacheSync.InvalidTimestamp;

        public TResult Get()
        {
            return cacheSync.Get(Key);
        }

        public Task<TResult> GetFreshAsync()
        {
            return cacheSync.GetFreshAsync(Key, default);
        }

        public void SetFresh()
        {
            cacheSync.SetFresh(Key);
        }

        public void SetExpired()
        {
            cacheSync.SetExpired(Key);
        }

        public DateTime GetExpiration()
        {
            return cacheSync.GetExpiration(Key);
        }

        public void SetExpiration(DateTime time)
        {
            cacheSync.SetExpiration(Key, time);
        }

        public bool IsExpired()
        {
            return cacheSync.IsExpired(Key);
        }
    }  
}
