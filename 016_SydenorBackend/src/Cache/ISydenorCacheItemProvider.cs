using System.Threading;
using System.Threading.Tasks;
using Sydenor.Http.Operation;

namespace Sydenor.Backend.Cache
{
    public interface ISydenorCacheItemProvider<K, T> where K : ISydenorCacheKey
    {
        //Returns actual Cache Item (may be req. to API, may be from Cache, ...)
        Task<ISydenorCacheItem<K, T>> ResolveAsync(K id, CancellationToken ct);

        /// <summary>
        /// Takes the whole old item, so its stored fields such as ETag are available to the
        /// refresh.
        /// </summary>
        Task<ISydenorCacheItem<K, T>> Refresh(ISydenorCacheItem<K, T> item, CancellationToken ct);

        //Loads item from Cache
        ISydenorCacheItem<K, T> Load(ISydenorCacheItem<K> itemDef);

        /// <summary>
        /// Takes only the key-typed item, so no value is needed to delete.
        /// </summary>
        void Delete(ISydenorCacheItem<K> item);

        /// <summary>
        /// The old item is passed without its value, only the key-typed definition.
        /// </summary>
        ISydenorCacheItem<K, T> Update(T newValue, ISydenorCacheItem<K> oldCacheItem);
        
        /// <summary>
        /// apiMetadata defaults to null.
        /// </summary>
        ISydenorCacheItem<K, T> Add(K id, T newValue, ApiOperationResponseMetadata apiMetadata = null);
    }
}
