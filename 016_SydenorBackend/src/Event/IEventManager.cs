/*
 * Asynchronous access to events: search, detail lookup, start lists, registration and invitations.
 * Every method accepts a cancellation token. GetEventDetailAsync and GetEventInvitationDetailAsync
 * take a force flag, and GetFreshEventDetailAsync is offered alongside them. Register and
 * unregister return the updated EventDetail. RegisterAsync takes an optional passphrase and
 * invitation id, both null by default.
 */
using Sydenor.Backend.Event.Invitation.Model;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.Event.Search;
using Sydenor.Backend.Search;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Sydenor.Backend.Event
{
    public interface IEventManager
    {
        Task<SearchResult> SearchAsync(SearchQuery query, CancellationToken ct = default);

        Task<EventDetail> GetEventDetailAsync(string id, bool force = false, CancellationToken ct = default);

        Task<EventDetail> GetFreshEventDetailAsync(string id, CancellationToken ct = default);

        Task<IReadOnlyList<EventRider>> GetStartListAsync(string eventId, CancellationToken ct = default);

        Task<EventDetail> RegisterAsync(string eventId, string passphrase = null, string invitationId = null, CancellationToken ct = default);

        Task<EventDetail> UnregisterAsync(string eventId, CancellationToken ct = default);

        Task<EventInvitationDetail> GetEventInvitationDetailAsync(string id, bool force = false, CancellationToken ct = default);

        Task<bool> RejectInvitationAsync(string invitationId, CancellationToken ct = default);
    }
}
