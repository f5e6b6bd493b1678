/*
 * Keeps an in-memory list of event invitations, fetched from the BFF events client when the cache
 * misses. Storage and expiry come from SimpleInMemoryCacheItemProvider with the injected time
 * provider and setup.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Cache.Model;
using Sydenor.Backend.Cache.Provider;
using Sydenor.Backend.Utils;
using Sydenor.Backend.Utils.DateTimeHelper;

namespace Sydenor.Backend.Event.Invitation.Cache
{
    public class EventInvitationsCacheItemProvider : SimpleInMemoryCacheItemProvider<SydenorCacheStringKey,
        List<EventInvitationContractData>>
    {
        private readonly IBffEventsClient eventsClient;
        
        public EventInvitationsCacheItemProvider(
            IBffEventsClient eventsClient, 
            ICurrentDateTimeProvider dateTimeProvider,
            SydenorCacheSetup setup) : base(dateTimeProvider, setup)
        {
            this.eventsClient = eventsClient ?? throw new ArgumentNullException(nameof(eventsClient));
        }

        protected override async Task<List<EventInvitationContractData>> ResolveInternal(SydenorCacheStringKey key, CancellationToken ct)
        {
            // The key is not sent to the client, so every key issues the same request. That
            // request is for one page of at most 48 invitations, with Offset left at its default,
            // and later invitations are not cached.
            var pagination = new RequestPagination { Limit = 48 };
            return await eventsClient.GetEventInvitationsAsync(pagination.Offset, pagination.Limit, ct)
                .ConfigureAwait(false);
        }
    }
}
