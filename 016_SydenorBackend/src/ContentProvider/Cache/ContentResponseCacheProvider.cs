/*
 * Fetches a content container from the backend client for a cache key, building the request
 * address from the key's path and parameters. Caching and expiry come from the in-memory base
 * class with the given setup.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Model.Content;
using Sydenor.Backend.Cache.Model;
using Sydenor.Backend.Cache.Provider;
using Sydenor.Backend.Utils.DateTimeHelper;

namespace Sydenor.Backend.ContentProvider.Cache
{
    /// <summary>
    /// Loads the content container of a key's address from the backend; the values live in memory
    /// only.
    /// </summary>
    public class ContentResponseCacheProvider : SimpleInMemoryCacheItemProvider<ContentAddressCacheKey, IContentContainerContractData>
    {
        private readonly IBffContentClient contentClient;

        public ContentResponseCacheProvider(IBffContentClient contentClient, ICurrentDateTimeProvider currentDateTimeProvider, SydenorCacheSetup setup)
            : base(currentDateTimeProvider, setup)
        {
            this.contentClient = contentClient ?? throw new System.ArgumentNullException(nameof(contentClient));
        }

        protected override Task<IContentContainerContractData> ResolveInternal(ContentAddressCacheKey id, CancellationToken ct)
        {
            // Parameter values are converted with ToString, so each is sent in its default text
            // form.
            var contentAddress = new ContentAddress
            {
                Path = id.Address.Path,
                Parameters = id.Address.Parameters.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.ToString())
            };

            // The key's force flag is passed on, and the key text differs between a forced and a
            // normal load, so the two are separate cache entries and separate requests.
            return contentClient.GetContentContainerAsync(contentAddress, id.ForceLoad, ct);
        }
    }
}
