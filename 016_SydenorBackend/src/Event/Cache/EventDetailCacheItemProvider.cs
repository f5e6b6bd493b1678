/*
 * Cache provider that fetches one event's detail contract from the BFF events client when the
 * cache misses, keyed by a string id. BaseBffDetailCacheItemProvider handles storage and timing
 * through the injected date-time provider and cache setup; this class supplies only the fetch.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Cache.Model;
using Sydenor.Backend.Cache.Provider.Advanced;
using Sydenor.Backend.Utils.DateTimeHelper;

namespace Sydenor.Backend.Event.Cache
{
    public class EventDetailCacheItemProvider : BaseBffDetailCacheItemProvider<EventDetailContractData>
    {
        private readonly IBffEventsClient eventsClient;

        public EventDetailCacheItemProvider(
            IBffEventsClient eventsClient,
            ICurrentDateTimeProvider currentDateTimeProvider,
            SydenorCacheSetup setup)
            : base(currentDateTimeProvider, setup)
        {
            this.eventsClient = eventsClient ?? throw new ArgumentNullException(nameof(eventsClient));
        }

        protected override async Task<EventDetailContractData> ResolveInternal(
            SydenorCacheStringKey id, 
            CancellationToken ct)
        {
            // The key string is sent as the event id together with a fixed false argument, so
            // every cached entry comes from the same form of request.
            return await eventsClient.GetEventAsync(id.Key, false, ct).ConfigureAwait(false);
        }
    }
}
