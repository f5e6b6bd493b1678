/*
 * Wraps the event and event-invitation endpoints of the service at options.BffUrlHost as typed
 * async calls. Every method follows the same path: it builds an operation on the shared IClient
 * from a relative path, optionally adds query values, a header or a body, then awaits ExecuteAsync
 * and returns the deserialized result. Paths that need an id are filled by string.Format, so the
 * id goes into the {0} slot exactly as passed. The instance holds no state beyond the injected
 * client and options, and its calls have no required order.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Requests;
using SoldeTia.Bff.Model.Response;
using System.Net.Http.Headers;

namespace SoldeTia.Bff.Client.Common;

public class BffEventsClient : IBffEventsClient
{
    /// <summary>
    /// Relative paths resolved against options.BffUrlHost; a template with {0} takes an event
    /// session or invitation id, e.g. events/{0}/riders with id abc becomes events/abc/riders.
    /// </summary>
    private const string EventsList = "events";
    private const string SearchEvents = "events/search";
    private const string EventsDetail = "events/{0}";
    private const string EventsStartList = "events/{0}/riders";
    private const string EventsRegister = "events/{0}/register";
    private const string EventsUnregister = "events/{0}/unregister";
    /// <summary>
    /// Shared by GetEventInvitationAsync (GET) and RejectEventInvitationAsync (DELETE), so changing
    /// it moves both calls.
    /// </summary>
    private const string EventInvitation = "invitations/event/{0}";
    private const string EventInvitationsList = "invitations/event";
    private const string EventInvitationsCount = "invitations/event/count";

    private const string LimitQueryParamName = "limit";
    private const string OffsetQueryParamName = "offset";
    private const string ContentQueryParamName = "content";

    private readonly IClient client;
    private readonly BffClientOptions options;

    /// <summary>
    /// Internal, so instances are created inside this assembly, which supplies the client and
    /// options.
    /// </summary>
    internal BffEventsClient(IClient client, BffClientOptions options)
    {
        this.options = options;
        this.client = client;
    }

    public async Task<List<EventContractData>> GetEventsAsync(GetEventsContentType content, int? offset, int? limit, CancellationToken ct = default)
    {
        // The content kind is sent as the enum's integer value, not its name.
        var operation = client.CreateGetOperation(options.BffUrlHost, EventsList, ct)
            .WithQuery(ContentQueryParamName, (int)content);

        // Offset and limit are added only when the caller passes a value; a null leaves the key
        // out of the query entirely.
        if (offset.HasValue)
        {
            operation.WithQuery(OffsetQueryParamName, offset.Value);
        }

        if (limit.HasValue)
        {
            operation.WithQuery(LimitQueryParamName, limit.Value);
        }

        return await client.ExecuteAsync<List<EventContractData>>(operation).ConfigureAwait(false);
    }

    public async Task<SearchWrapperContractData> SearchEventsAsync(string? searchQuery = null, DateTime? fromDateTime = null, DateTime? toDateTime = null, bool raceOnly = false,
        bool groupRideOnly = false, bool excludeNonOfficial = false, bool excludeNonJoined = false, bool smartTrainersOnly = false,
        bool nonDraftingOnly = false, string? createdBy = null, bool includeFriendsEvents = false, bool includeMyEvents = false,
        int? offset = null, int? limit = null, string? sort = null, string? order = null, CancellationToken ct = default)
    {
        // Every boolean filter is passed to WithQuery, false included, and the nullable strings
        // and numbers go straight through; the dates are added separately below because they need
        // a format string.
        var operation = client.CreateGetOperation(options.BffUrlHost, SearchEvents, ct)
            .WithQuery("searchQuery", searchQuery)
            .WithQuery("raceOnly", raceOnly)
            .WithQuery("groupRideOnly", groupRideOnly)
            .WithQuery("excludeNonOfficial", excludeNonOfficial)
            .WithQuery("excludeNonJoined", excludeNonJoined)
            .WithQuery("smartTrainersOnly", smartTrainersOnly)
            .WithQuery("nonDraftingOnly", nonDraftingOnly)
            .WithQuery("createdBy", createdBy)
            .WithQuery("includeFriendsEvents", includeFriendsEvents)
            .WithQuery("includeMyEvents", includeMyEvents)
            .WithQuery(OffsetQueryParamName, offset)
            .WithQuery(LimitQueryParamName, limit)
            .WithQuery("sort", sort)
            .WithQuery("order", order);

        // The date filters are added only when set, formatted as yyyy-MM-ddTHH:mm:ssZ. For
        // example, 5 March 2024 14:30 UTC becomes 2024-03-05T14:30:00Z. The Z is literal text;
        // WithQuery converts a local-kind time to UTC first.
        if (fromDateTime.HasValue)
        {
            operation.WithQuery("fromDateTime", fromDateTime.Value, "yyyy-MM-ddTHH:mm:ssZ");
        }

        if (toDateTime.HasValue)
        {
            operation.WithQuery("toDateTime", toDateTime.Value, "yyyy-MM-ddTHH:mm:ssZ");
        }

        return await client.ExecuteAsync<SearchWrapperContractData>(operation).ConfigureAwait(false);
    }

    public async Task<EventDetailContractData?> GetEventAsync(string eventSessionId, bool force = false, CancellationToken ct = default)
    {
        var operation = client.CreateGetOperation(options.BffUrlHost, string.Format(EventsDetail, eventSessionId), ct);

        // With force set, the request carries Cache-Control: no-cache, which asks caches to
        // revalidate instead of serving a stored copy; without it no cache header is added.
        if (force)
        {
            operation.WithCacheControlHeader(new CacheControlHeaderValue
            {
                NoCache = true
            });
        }

        var wrapper = await client.ExecuteAsync<EventDetailContractDataWrapper>(operation).ConfigureAwait(false);
        // The detail arrives wrapped; a null wrapper gives null instead of throwing, otherwise the
        // event comes from Data.
        return wrapper?.Data;
    }

    public async Task<List<EventRiderData>> GetEventStartListAsync(string eventSessionId, CancellationToken ct = default)
    {
        var operation = client.CreateGetOperation(options.BffUrlHost, string.Format(EventsStartList, eventSessionId), ct);
        return await client.ExecuteAsync<List<EventRiderData>>(operation).ConfigureAwait(false);
    }

    public async Task<EventDetailContractData?> RegisterToEventAsync(string eventSessionId, string? passphrase = null, CancellationToken ct = default)
    {
        var operation = client.CreatePostOperation(options.BffUrlHost, string.Format(EventsRegister, eventSessionId), ct);

        // The body is attached only for a non-empty passphrase, as a one-entry dictionary keyed
        // passphrase; a null or empty one sends the POST with no body. The null-forgiving operator
        // holds because IsNullOrEmpty has already ruled out null.
        if (!string.IsNullOrEmpty(passphrase))
        {
            operation.WithBody(new Dictionary<string, string>
            {
                { "passphrase", passphrase! }
            });
        }

        var wrapper = await client.ExecuteAsync<EventDetailContractDataWrapper?>(operation).ConfigureAwait(false);
        return wrapper?.Data;
    }

    public async Task<EventDetailContractData?> UnregisterFromEventAsync(string eventSessionId, CancellationToken ct = default)
    {
        // Unregistering is a DELETE on its own path and, like registering, returns the updated
        // event detail taken from the wrapper's Data.
        var operation = client.CreateDeleteOperation(options.BffUrlHost, string.Format(EventsUnregister, eventSessionId), ct);
        var wrapper = await client.ExecuteAsync<EventDetailContractDataWrapper?>(operation).ConfigureAwait(false);
        return wrapper?.Data;
    }

    public async Task<EventInvitationDetailContractData?> GetEventInvitationAsync(string invitationId, CancellationToken ct = default)
    {
        var operation = client.CreateGetOperation(options.BffUrlHost, string.Format(EventInvitation, invitationId), ct);
        return await client.ExecuteAsync<EventInvitationDetailContractData>(operation).ConfigureAwait(false);
    }

    public async Task<List<EventInvitationContractData>?> GetEventInvitationsAsync(int? offset, int? limit, CancellationToken ct = default)
    {
        var operation = client.CreateGetOperation(options.BffUrlHost, EventInvitationsList, ct);

        if (offset.HasValue)
        {
            operation.WithQuery(OffsetQueryParamName, offset.Value);
        }

        if (limit.HasValue)
        {
            operation.WithQuery(LimitQueryParamName, limit.Value);
        }

        return await client.ExecuteAsync<List<EventInvitationContractData>>(operation).ConfigureAwait(false);
    }

    public async Task<bool> RejectEventInvitationAsync(string invitationId, CancellationToken ct = default)
    {
        var operation = client.CreateDeleteOperation(options.BffUrlHost, string.Format(EventInvitation, invitationId), ct);
        // Any failure comes out however ExecuteAsync reports it; the method has no false path, so
        // true only means the call finished.
        await client.ExecuteAsync(operation).ConfigureAwait(false);
        return true;
    }

    public async Task<int> GetEventInvitationsCountAsync(CancellationToken ct = default)
    {
        var operation = client.CreateGetOperation(options.BffUrlHost, EventInvitationsCount, ct);
        // The count endpoint's response is read directly as an int.
        return await client.ExecuteAsync<int>(operation).ConfigureAwait(false);
    }
}
