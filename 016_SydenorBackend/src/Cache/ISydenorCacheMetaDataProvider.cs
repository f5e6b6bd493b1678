/*
 * Persists cache item metadata. Init loads the item list from a source; the other methods add,
 * delete, query and invalidate items asynchronously, and TotalSize reports the summed size.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Sydenor.Backend.Cache
{
    public interface ISydenorCacheMetaDataProvider
    {
        List<ISydenorCacheItem> Init(string source);

        Task AddOrUpdate(ISydenorCacheItem item);

        Task Delete(ISydenorCacheItem item);

        Task DeleteAll(IEnumerable<ISydenorCacheItem> items);

        Task DeleteItemsInvalidateOthersAsync(IEnumerable<ISydenorCacheItem> items);

        Task<ISydenorCacheItem> TryGetItemAsync(ISydenorCacheKey id);

        Task InvalidateAllAsync();

        Task InvalidateItemAsync(ISydenorCacheKey id);

        long TotalSize { get; }
    }
}
