/*
 * Wraps the friends endpoints of the service at options.BffUrlHost: listing and counting friends,
 * reading one friend, and sending, accepting, rejecting and listing friend requests. Each method
 * builds one operation on the shared IClient, adds optional paging or a body, and awaits
 * ExecuteAsync for the typed result. Only rejection does anything after the call: it logs the
 * request id through options.Logger.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Client.Common;

public class BffFriendsClient : IBffFriendsClient
{
    /// <summary>
    /// The singular request path is used for sending (POST) and, with an id, for accepting or
    /// rejecting; the plural path lists requests.
    /// </summary>
    private const string FriendRequest = "friends/request";
    private const string FriendRequests = "friends/requests";
    private const string FriendsList = "friends";
    private const string FriendsCount = "friends/counts";
    private const string FriendsDetail = "friends/{0}";
    private const string AcceptFriendRequest = "friends/request/{0}/accept";
    private const string RejectFriendRequest = "friends/request/{0}/reject";

    private const string LimitQueryParamName = "limit";
    private const string OffsetQueryParamName = "offset";

    private readonly IClient client;
    private readonly BffClientOptions options;

    internal BffFriendsClient(IClient client, BffClientOptions options)
    {
        this.options = options;
        this.client = client;
    }

    /// <summary>
    /// Offset and limit are added only when set, so a null leaves them out of the query;
    /// GetFriendRequestsListAsync pages the same way.
    /// </summary>
    public async Task<List<FriendContractData>?> GetFriendsAsync(int? offset, int? limit, CancellationToken ct = default)
    {
        var operation = client.CreateGetOperation(options.BffUrlHost, FriendsList, ct);

        if (offset.HasValue)
        {
            operation.WithQuery(OffsetQueryParamName, offset.Value);
        }

        if (limit.HasValue)
        {
            operation.WithQuery(LimitQueryParamName, limit.Value);
        }

        return await client.ExecuteAsync<List<FriendContractData>>(operation).ConfigureAwait(false);
    }

    public async Task<FriendContractData?> GetFriendAsync(string friendUid, CancellationToken ct = default)
    {
        var operation = client.CreateGetOperation(options.BffUrlHost, string.Format(FriendsDetail, friendUid), ct);
        return await client.ExecuteAsync<FriendContractData>(operation).ConfigureAwait(false);
    }

    public async Task<FriendsCountsContractData?> GetFriendsCountAsync(CancellationToken ct = default)
    {
        var operation = client.CreateGetOperation(options.BffUrlHost, FriendsCount, ct);
        return await client.ExecuteAsync<FriendsCountsContractData>(operation).ConfigureAwait(false);
    }

    public async Task<UserInteractionRequestContractData?> SendFriendRequestAsync(string toFirebaseUid, CancellationToken ct = default)
    {
        // The body is an anonymous object with one property, FirebaseUid, holding the uid of the
        // user the request goes to.
        var requestBody = new
        {
            FirebaseUid = toFirebaseUid
        };
        var operation = client.CreatePostOperation(options.BffUrlHost, FriendRequest, ct).WithBody(requestBody);
        return await client.ExecuteAsync<UserInteractionRequestContractData?>(operation).ConfigureAwait(false);
    }

    public async Task<FriendContractData> AcceptFriendRequestAsync(string requestId, CancellationToken ct = default)
    {
        // Accepting is a POST with no body; the request id goes into the path, and the new friend
        // comes back in the response.
        var operation = client.CreatePostOperation(options.BffUrlHost, string.Format(AcceptFriendRequest, requestId), ct);
        return await client.ExecuteAsync<FriendContractData>(operation).ConfigureAwait(false);
    }

    public async Task RejectFriendRequestAsync(string requestId, CancellationToken ct = default)
    {
        // Rejecting is a DELETE on the reject path, and no response body is read.
        var operation = client.CreateDeleteOperation(options.BffUrlHost, string.Format(RejectFriendRequest, requestId), ct);
        await client.ExecuteAsync(operation).ConfigureAwait(false);
        // Logged only after ExecuteAsync completes without throwing; RequestId is a structured log
        // property filled from requestId.
        options.Logger.LogInformation("Friend request was rejected [RequestId: {RequestId}]", requestId);
    }

    public async Task<IList<UserInteractionRequestContractData>> GetFriendRequestsListAsync(int? offset, int? limit, CancellationToken ct = default)
    {
        var operation = client.CreateGetOperation(options.BffUrlHost, FriendRequests, ct);

        if (offset.HasValue)
        {
            operation.WithQuery(OffsetQueryParamName, offset.Value);
        }

        if (limit.HasValue)
        {
            operation.WithQuery(LimitQueryParamName, limit.Value);
        }

        return await client.ExecuteAsync<IList<UserInteractionRequestContractData>>(operation).ConfigureAwait(false);
    }
}
