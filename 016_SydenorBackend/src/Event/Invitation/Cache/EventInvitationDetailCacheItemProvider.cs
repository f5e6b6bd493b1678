/*
 * Cache provider that fetches one event invitation's detail from the BFF events client, keyed by a
 * string id. Storage and timing come from BaseBffDetailCacheItemProvider with the injected time
 * provider and setup; this class supplies only the fetch.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Cache.Model;
using Sydenor.Backend.Cache.Provider.Advanced;
using Sydenor.Backend.Utils.DateTimeHelper;

namespace Sydenor.Backend.Event.Invitation.Cache
{
    public class EventInvitationDetailCacheItemProvider :
        BaseBffDetailCacheItemProvider<EventInvitationDetailContractData>
    {
        private readonly IBffEventsClient eventsClient;

        public EventInvitationDetailCacheItemProvider(
            IBffEventsClient eventsClient,
            ICurrentDateTimeProvider currentDateTimeProvider, SydenorCacheSetup setup)
            : base(currentDateTimeProvider, setup)
        {
            this.eventsClient = eventsClient ?? throw new ArgumentNullException(nameof(eventsClient));
        }

        protected override async Task<EventInvitationDetailContractData> ResolveInternal(SydenorCacheStringKey id, CancellationToken ct)
        {
            // The key string is sent unchanged as the invitation id.
            return await eventsClient.GetEventInvitationAsync(id.Key, ct).ConfigureAwait(false);
        }
    }
}
