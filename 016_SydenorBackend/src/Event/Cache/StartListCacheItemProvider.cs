/*
 * Keeps an in-memory list of EventRiderData per event id string, fetched from the BFF events
 * client's start-list call when the cache misses. Storage and expiry come from
 * SimpleInMemoryCacheItemProvider, using the injected time provider and setup.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Cache.Model;
using Sydenor.Backend.Cache.Provider;
using Sydenor.Backend.Utils.DateTimeHelper;

namespace Sydenor.Backend.Event.Cache
{
    public class StartListCacheItemProvider : SimpleInMemoryCacheItemProvider<
        SydenorCacheStringKey, List<EventRiderData>>
    {
        private readonly IBffEventsClient eventsClient;
        
        public StartListCacheItemProvider(
            IBffEventsClient eventsClient, 
            ICurrentDateTimeProvider currentDateTimeProvider,
            SydenorCacheSetup setup) : base(currentDateTimeProvider, setup)
        {
            this.eventsClient = eventsClient ?? throw new ArgumentNullException(nameof(eventsClient));
        }

        protected override async Task<List<EventRiderData>> ResolveInternal(SydenorCacheStringKey id, CancellationToken ct)
        {
            // The key string is passed straight through as the event id, and the whole returned
            // list is cached as one entry.
            return await eventsClient.GetEventStartListAsync(id.Key, ct).ConfigureAwait(false);
        }
    }
}
