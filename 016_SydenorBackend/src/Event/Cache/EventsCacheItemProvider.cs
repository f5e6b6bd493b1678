/*
 * Keeps an in-memory list of events for each GetEventsContentType key, loading it from the BFF
 * events client on a miss. The key's enum value selects which group of events the client returns.
 * Expiry is left to SimpleInMemoryCacheItemProvider with the given time provider and setup.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Model.Requests;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Cache.Model;
using Sydenor.Backend.Cache.Provider;
using Sydenor.Backend.Utils;
using Sydenor.Backend.Utils.DateTimeHelper;

namespace Sydenor.Backend.Event.Cache
{
    public class EventsCacheItemProvider : SimpleInMemoryCacheItemProvider<
        SydenorCacheEnumKey<GetEventsContentType>, List<EventContractData>>
    {
        private readonly IBffEventsClient eventsClient;
        
        public EventsCacheItemProvider(
            IBffEventsClient eventsClient, 
            ICurrentDateTimeProvider dateTimeProvider,
            SydenorCacheSetup setup) : base(dateTimeProvider, setup)
        {
            this.eventsClient = eventsClient ?? throw new ArgumentNullException(nameof(eventsClient));
        }

        protected override async Task<List<EventContractData>> ResolveInternal(
            SydenorCacheEnumKey<GetEventsContentType> key, CancellationToken ct)
        {
            // Only one page is requested: at most 48 events, with Offset left at its default. Any
            // events beyond that page never enter the cache.
            var pagination = new RequestPagination { Limit = 48 };
            return await eventsClient.GetEventsAsync(key.EnumKey, pagination.Offset, pagination.Limit, ct)
                .ConfigureAwait(false);
        }
    }
}
