/*
 * Wraps the backend-for-frontend social endpoints for clubs, communities and groups behind typed
 * async methods. Every method follows one pattern. It asks the shared client for a GET, POST, PUT
 * or DELETE operation against options.BffUrlHost and a relative path. It adds query parameters or
 * a request body object where needed. It then awaits client.ExecuteAsync, typed when a result is
 * returned and untyped otherwise. Paths come from the constant templates, filled by string.Format
 * with the caller's ids, and query keys come from the second block of constants. The only state is
 * the client and options given to the internal constructor, which every call reads and none
 * changes, so the methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Requests;
using SoldeTia.Bff.Model.Response;
using SoldeTia.Bff.Model.Attributes;

namespace SoldeTia.Bff.Client.Common;

/// <summary>
/// Implements IBffSocialClient with one method per endpoint; each call builds and awaits its own
/// operation, so no request data is kept on the instance between calls.
/// </summary>
public class BffSocialClient : IBffSocialClient
{
    // API request paths
    private const string UserClub = "social/user/club";
    /// <summary>
    /// Templates without placeholders, such as this one and UserClub, carry no id and are passed to
    /// the client unchanged.
    /// </summary>
    private const string UserCommunities = "social/user/communities";
    private const string ClubsSearch = "social/clubs/search";
    private const string CommunitiesSearch = "social/communities/search";
    /// <summary>
    /// Placeholders are filled positionally by string.Format with the raw id text, so ClubDetail
    /// with "42" becomes "social/clubs/42/detail". No escaping is applied here, and a null id
    /// formats as an empty string, giving "social/clubs//detail".
    /// </summary>
    private const string ClubDetail = "social/clubs/{0}/detail";
    private const string ClubJoin = "social/clubs/{0}/join";
    private const string CommunityDetail = "social/communities/{0}/detail";
    private const string CommunityJoin = "social/communities/{0}/join";
    private const string ClubRecruiting = "social/clubs/{0}/recruiting";
    private const string GroupLeave = "social/groups/{0}/leave";
    private const string GroupJoinRequest = "social/groups/{0}/join-request";
    private const string GroupJoinRequests = "social/groups/{0}/join-requests";
    /// <summary>
    /// Two-placeholder templates take the group id in {0} and the request or invitation id in {1},
    /// matching the argument order of the string.Format calls below.
    /// </summary>
    private const string GroupJoinRequestApprove = "social/groups/{0}/join-requests/{1}/approve";
    private const string GroupJoinRequestDecline = "social/groups/{0}/join-requests/{1}/decline";
    private const string GroupJoinRequestCancel = "social/groups/{0}/join-requests/{1}/cancel";
    private const string GroupInvitations = "social/groups/{0}/invitations";
    private const string GroupInvitationAccept = "social/groups/{0}/invitations/{1}/accept";
    private const string GroupInvitationDecline = "social/groups/{0}/invitations/{1}/decline";
    private const string UserRequests = "social/user/requests";
    private const string GroupMember = "social/groups/{0}/members/{1}";
    private const string GroupMembers = "social/groups/{0}/members";
    /// <summary>
    /// GroupFeed serves two verbs: GetGroupFeedAsync reads it with GET and PostGroupFeedPostAsync
    /// creates a post with POST on the same path.
    /// </summary>
    private const string GroupFeed = "social/groups/{0}/feed";
    private const string GroupFeedItem = "social/groups/{0}/feed/{1}";
    private const string GroupFeedPinned = "social/groups/{0}/feed/pinned";
    /// <summary>
    /// The same pin path is POSTed to pin a post and DELETEd to unpin it.
    /// </summary>
    private const string GroupFeedItemPin = "social/groups/{0}/feed/{1}/pin";
    private const string GroupFeedItemComments = "social/groups/{0}/feed/{1}/comments";
    /// <summary>
    /// Three placeholders, in the order group id, post id, comment id.
    /// </summary>
    private const string GroupFeedItemComment = "social/groups/{0}/feed/{1}/comments/{2}";
    /// <summary>
    /// Read with GET only by the obsolete GetGroupMessageboardAsync, and POSTed to by
    /// PostGroupMessageboardMessageAsync to add a message.
    /// </summary>
    private const string GroupMessageboard = "social/groups/{0}/messageboard";
    /// <summary>
    /// Read with GET and replaced with PUT; both return the last-read contract.
    /// </summary>
    private const string GroupMessageboardLastRead = "social/groups/{0}/messageboard/last-read";
    private const string GroupMessageboardItem = "social/groups/{0}/messageboard/{1}";
    private const string GroupMessageboardEntries = "social/groups/{0}/messageboard/entries";
    /// <summary>
    /// The share target's user id is part of the path, in {1}, rather than a query parameter.
    /// </summary>
    private const string GroupShare = "social/groups/{0}/share/{1}";
    private const string GroupPermissions = "social/groups/{0}/permissions";
    /// <summary>
    /// Carries no id; the reported subject travels in the request body instead.
    /// </summary>
    private const string Report = "social/report";

    // query parameter names
    private const string UserIdsParamName = "userIds";
    /// <summary>
    /// These strings are the exact query keys put on the wire, so changing a value changes what the
    /// server receives, while renaming a constant does not.
    /// </summary>
    private const string IdsParamName = "ids";
    private const string LabelsParamName = "labels";
    private const string CountryParamName = "country";
    private const string MultinationalParamName = "multinational";
    private const string AccessLevelParamName = "accessLevel";
    private const string SearchQueryParamName = "searchQuery";
    private const string OffsetParamName = "offset";
    private const string LimitParamName = "limit";
    private const string SortParamName = "sort";
    private const string OrderParamName = "order";
    private const string ExcludeUserGroupsParamName = "excludeUserGroups";
    private const string FocusTypesParamName = "focusTypes";
    private const string AvgRidingTimeTypesParamName = "avgRidingTimeTypes";
    private const string AvgWattsPerKgTypesParamName = "avgWattsPerKgTypes";
    /// <summary>
    /// Shared by the club search filter and by SetClubRecruitingAsync, where it carries the new
    /// flag value.
    /// </summary>
    private const string IsRecruitingParamName = "isRecruiting";
    private const string StatusParamName = "status";
    private const string TypeParamName = "type";
    private const string UserIdParamName = "userId";
    private const string AfterParamName = "after";
    private const string BeforeParamName = "before";
    private const string AuthorIdParamName = "authorId";
    /// <summary>
    /// Used only by GetGroupMessageboardEntriesAsync, and only together with PreciseUtcTimeFormat.
    /// </summary>
    private const string NewerPageOldestAtParamName = "newerPageOldestAt";

    // type formats
    private const string PreciseUtcTimeFormat = "yyyy-MM-ddTHH:mm:ss.fffffffZ";

    /// <summary>
    /// Builds and executes every operation in this class; supplied once by the constructor and used
    /// by all methods.
    /// </summary>
    private readonly IClient client;
    /// <summary>
    /// Of these options only BffUrlHost is read here, as the host for every request.
    /// </summary>
    private readonly BffClientOptions options;

    /// <summary>
    /// Internal, so instances are created only inside this assembly. The arguments are stored
    /// without checks, so a null client or options surfaces as a NullReferenceException on the
    /// first method call, not here.
    /// </summary>
    internal BffSocialClient(IClient client, BffClientOptions options)
    {
        this.client = client;
        this.options = options;
    }

    /// <see cref="IBffSocialClient.GetUserClubAsync"/>
    public async Task<ClubDetailContractData> GetUserClubAsync(CancellationToken ct = default)
    {
        // Uses the fixed user path with no id and returns a single club detail, whereas the user
        // communities call returns a list.
        var op = client.CreateGetOperation(options.BffUrlHost, UserClub, ct);
        // ConfigureAwait(false) lets the continuation run without returning to the caller's
        // synchronization context; every method in this class awaits the same way.
        return await client.ExecuteAsync<ClubDetailContractData>(op)
            .ConfigureAwait(false);
    }

    /// <see cref="IBffSocialClient.GetUserCommunitiesAsync"/>
    public async Task<List<CommunityDetailContractData>> GetUserCommunitiesAsync(CancellationToken ct = default)
    {
        var op = client.CreateGetOperation(options.BffUrlHost, UserCommunities, ct);
        return await client.ExecuteAsync<List<CommunityDetailContractData>>(op)
            .ConfigureAwait(false);
    }

    /// <see cref="IBffSocialClient.SearchClubsAsync(SearchClubsRequestParam, CancellationToken)"/>
    public async Task<SearchWrapperContractData> SearchClubsAsync(SearchClubsRequestParam requestParam, CancellationToken ct = default)
    {
        // Every filter is read through ?., so a null requestParam yields null for each one except
        // two. excludeUserGroups falls back to false and is always passed as a bool. isRecruiting
        // is passed as true only when the flag is exactly true; false and null both pass null, so
        // this call never sends false. AccessLevel is cast to int? so its numeric enum value is
        // used, and a missing level stays null rather than becoming 0.
        var op = client.CreateGetOperation(options.BffUrlHost, ClubsSearch, ct)
            .WithQuery(UserIdsParamName, requestParam?.UserIds)
            .WithQuery(IdsParamName, requestParam?.Ids)
            .WithQuery(LabelsParamName, requestParam?.Labels)
            .WithQuery(CountryParamName, requestParam?.Country)
            .WithQuery(MultinationalParamName, requestParam?.Multinational)
            .WithQuery(AccessLevelParamName, (int?)requestParam?.AccessLevel)
            .WithQuery(SearchQueryParamName, requestParam?.SearchQuery)
            .WithQuery(OffsetParamName, requestParam?.Offset)
            .WithQuery(LimitParamName, requestParam?.Limit)
            .WithQuery(SortParamName, requestParam?.Sort)
            .WithQuery(OrderParamName, requestParam?.Order)
            .WithQuery(ExcludeUserGroupsParamName, requestParam?.ExcludeUserGroups ?? false)
            .WithQuery(FocusTypesParamName, requestParam?.FocusTypes)
            .WithQuery(AvgRidingTimeTypesParamName, requestParam?.AvgRidingTimeTypes)
            .WithQuery(AvgWattsPerKgTypesParamName, requestParam?.AvgWattsPerKgTypes)
            .WithQuery(IsRecruitingParamName, requestParam?.IsRecruiting == true ? true : null);
        // Club and community searches return the same wrapper type.
        return await client.ExecuteAsync<SearchWrapperContractData>(op)
            .ConfigureAwait(false);
    }

    /// <see cref="IBffSocialClient.SearchClubsAsync(string, string, string, GroupAccessLevel?, string, int?, int?, string, string, bool, CancellationToken)"/>
    [Obsolete("Can be removed once the new method get updated in the soldetia project")]
    [LastVersionUsed("4.7", Note = "Can be removed once the new method get updated in the soldetia project")]
    public async Task<SearchWrapperContractData> SearchClubsAsync(string userIds, string ids, string labels, GroupAccessLevel? accessLevel, string searchQuery, int? offset, int? limit, string sort, string order, bool excludeUserGroups, CancellationToken ct = default)
    {
        // Legacy positional form of the club search. It uses the same query keys but has no
        // country, multinational, focus, riding-time, watts-per-kg or recruiting filters, and
        // excludeUserGroups is a plain bool that the caller must always supply.
        var op = client.CreateGetOperation(options.BffUrlHost, ClubsSearch, ct)
            .WithQuery(UserIdsParamName, userIds)
            .WithQuery(IdsParamName, ids)
            .WithQuery(LabelsParamName, labels)
            .WithQuery(AccessLevelParamName, (int?)accessLevel)
            .WithQuery(SearchQueryParamName, searchQuery)
            .WithQuery(OffsetParamName, offset)
            .WithQuery(LimitParamName, limit)
            .WithQuery(SortParamName, sort)
            .WithQuery(OrderParamName, order)
            .WithQuery(ExcludeUserGroupsParamName, excludeUserGroups);
        return await client.ExecuteAsync<SearchWrapperContractData>(op)
            .ConfigureAwait(false);
    }

    /// <see cref="IBffSocialClient.SearchCommunitiesAsync(SearchCommunitiesRequestParam, CancellationToken)"/>
    public async Task<SearchWrapperContractData> SearchCommunitiesAsync(SearchCommunitiesRequestParam requestParam, CancellationToken ct = default)
    {
        // Same pattern as the club search but without access level, focus types, riding-time,
        // watts-per-kg or recruiting filters. excludeUserGroups again falls back to false when
        // requestParam or the flag is null.
        var op = client.CreateGetOperation(options.BffUrlHost, CommunitiesSearch, ct)
            .WithQuery(UserIdsParamName, requestParam?.UserIds)
            .WithQuery(IdsParamName, requestParam?.Ids)
            .WithQuery(LabelsParamName, requestParam?.Labels)
            .WithQuery(CountryParamName, requestParam?.Country)
            .WithQuery(MultinationalParamName, requestParam?.Multinational)
            .WithQuery(SearchQueryParamName, requestParam?.SearchQuery)
            .WithQuery(OffsetParamName, requestParam?.Offset)
            .WithQuery(LimitParamName, requestParam?.Limit)
            .WithQuery(SortParamName, requestParam?.Sort)
            .WithQuery(OrderParamName, requestParam?.Order)
            .WithQuery(ExcludeUserGroupsParamName, requestParam?.ExcludeUserGroups ?? false);
        return await client.ExecuteAsync<SearchWrapperContractData>(op)
            .ConfigureAwait(false);
    }

    /// <see cref="IBffSocialClient.SearchCommunitiesAsync(string, string, string, string, int?, int?, string, string, bool, CancellationToken)"/>
    [Obsolete("Can be removed once the new method get updated in the soldetia project")]
    [LastVersionUsed("4.7", Note = "Can be removed once the new method get updated in the soldetia project")]
    public async Task<SearchWrapperContractData> SearchCommunitiesAsync(string userIds, string ids, string labels, string searchQuery, int? offset, int? limit, string sort, string order, bool excludeUserGroups, CancellationToken ct = default)
    {
        // Legacy positional community search: like the newer overload minus country and
        // multinational, with excludeUserGroups always given by the caller.
        var op = client.CreateGetOperation(options.BffUrlHost, CommunitiesSearch, ct)
            .WithQuery(UserIdsParamName, userIds)
            .WithQuery(IdsParamName, ids)
            .WithQuery(LabelsParamName, labels)
            .WithQuery(SearchQueryParamName, searchQuery)
            .WithQuery(OffsetParamName, offset)
            .WithQuery(LimitParamName, limit)
            .WithQuery(SortParamName, sort)
            .WithQuery(OrderParamName, order)
            .WithQuery(ExcludeUserGroupsParamName, excludeUserGroups);
        return await client.ExecuteAsync<SearchWrapperContractData>(op)
            .ConfigureAwait(false);
    }

    /// <see cref="IBffSocialClient.GetClubDetailAsync"/>
    public async Task<ClubDetailContractData> GetClubDetailAsync(string clubId, CancellationToken ct = default)
    {
        // Returns the same ClubDetailContractData type as GetUserClubAsync, but addressed by club
        // id through the ClubDetail template.
        var op = client.CreateGetOperation(options.BffUrlHost, string.Format(ClubDetail, clubId), ct);
        return await client.ExecuteAsync<ClubDetailContractData>(op)
            .ConfigureAwait(false);
    }

    /// <see cref="IBffSocialClient.JoinClubAsync"/>
    public async Task<ClubDetailContractData> JoinClubAsync(string clubId, CancellationToken ct = default)
    {
        // Joining is a POST with no body and no query; the response is the club detail.
        var op = client.CreatePostOperation(options.BffUrlHost, string.Format(ClubJoin, clubId), ct);
        return await client.ExecuteAsync<ClubDetailContractData>(op)
            .ConfigureAwait(false);
    }

    /// <see cref="IBffSocialClient.GetCommunityDetailAsync"/>
    public async Task<CommunityDetailContractData> GetCommunityDetailAsync(string communityId, CancellationToken ct = default)
    {
        // Community counterpart of GetClubDetailAsync, filling the CommunityDetail template with
        // communityId.
        var op = client.CreateGetOperation(options.BffUrlHost, string.Format(CommunityDetail, communityId), ct);
        return await client.ExecuteAsync<CommunityDetailContractData>(op)
            .ConfigureAwait(false);
    }

    /// <see cref="IBffSocialClient.JoinCommunityAsync"/>
    public async Task<CommunityDetailContractData> JoinCommunityAsync(string communityId, CancellationToken ct = default)
    {
        // POST with no body; returns the community detail, mirroring JoinClubAsync.
        var op = client.CreatePostOperation(options.BffUrlHost, string.Format(CommunityJoin, communityId), ct);
        return await client.ExecuteAsync<CommunityDetailContractData>(op)
            .ConfigureAwait(false);
    }

    /// <see cref="IBffSocialClient.LeaveGroupAsync"/>
    public async Task LeaveGroupAsync(string groupId, CancellationToken ct = default)
    {
        // Uses the groups path rather than a club- or community-specific one, and awaits the
        // untyped ExecuteAsync, so the caller gets no data back.
        var op = client.CreatePostOperation(options.BffUrlHost, string.Format(GroupLeave, groupId), ct);
        await client.ExecuteAsync(op)
            .ConfigureAwait(false);
    }

    /// <see cref="IBffSocialClient.SetClubRecruitingAsync"/>
    public async Task SetClubRecruitingAsync(string clubId, bool isRecruiting, CancellationToken ct = default)
    {
        // The recruiting flag goes in the query string of a body-less POST; unlike the club
        // search, false is passed here as false.
        var op = client.CreatePostOperation(options.BffUrlHost, string.Format(ClubRecruiting, clubId), ct)
            .WithQuery(IsRecruitingParamName, isRecruiting);
        await client.ExecuteAsync(op)
            .ConfigureAwait(false);
    }

    /// <see cref="IBffSocialClient.JoinGroupRequestAsync"/>
    public async Task<GroupJoinRequestContractData> JoinGroupRequestAsync(string groupId, CancellationToken ct = default)
    {
        // Sends a join request for the group as a POST with no body and returns the created
        // request record.
        var op = client.CreatePostOperation(options.BffUrlHost, string.Format(GroupJoinRequest, groupId), ct);
        return await client.ExecuteAsync<GroupJoinRequestContractData>(op)
            .ConfigureAwait(false);
    }

    /// <see cref="IBffSocialClient.GetGroupJoinRequestsAsync"/>
    public async Task<List<GroupJoinRequestContractData>> GetGroupJoinRequestsAsync(string groupId, GroupJoinRequestStatus? status, GroupJoinRequestType? type, int? offset, int? limit, CancellationToken ct = default)
    {
        // status and type are enums cast to int?, so their numeric values are used and null stays
        // null. The query set is the same as GetUserJoinRequestsAsync, but this call is scoped to
        // one group by the path.
        var op = client.CreateGetOperation(options.BffUrlHost, string.Format(GroupJoinRequests, groupId), ct)
            .WithQuery(StatusParamName, (int?)status)
            .WithQuery(TypeParamName, (int?)type)
            .WithQuery(OffsetParamName, offset)
            .WithQuery(LimitParamName, limit);
        return await client.ExecuteAsync<List<GroupJoinRequestContractData>>(op)
            .ConfigureAwait(false);
    }

    /// <see cref="IBffSocialClient.ApproveGroupJoinRequestAsync"/>
    public async Task<GroupJoinRequestContractData> ApproveGroupJoinRequestAsync(string groupId, string requestId, CancellationToken ct = default)
    {
        // groupId must come first and requestId second; swapping them puts each id in the other's
        // path segment.
        var op = client.CreatePostOperation(options.BffUrlHost, string.Format(GroupJoinRequestApprove, groupId, requestId), ct);
        return await client.ExecuteAsync<GroupJoinRequestContractData>(op)
            .ConfigureAwait(false);
    }

    /// <see cref="IBffSocialClient.DeclineGroupJoinRequestAsync"/>
    public async Task<GroupJoinRequestContractData> DeclineGroupJoinRequestAsync(string groupId, string requestId, CancellationToken ct = default)
    {
        // Same path shape as approve, ending in decline; returns the request record.
        var op = client.CreatePostOperation(options.BffUrlHost, string.Format(GroupJoinRequestDecline, groupId, requestId), ct);
        return await client.ExecuteAsync<GroupJoinRequestContractData>(op)
            .ConfigureAwait(false);
    }

    /// <see cref="IBffSocialClient.CancelGroupJoinRequestAsync"/>
    public async Task<GroupJoinRequestContractData> CancelGroupJoinRequestAsync(string groupId, string requestId, CancellationToken ct = default)
    {
        // Same path shape as approve, ending in cancel; returns the request record.
        var op = client.CreatePostOperation(options.BffUrlHost, string.Format(GroupJoinRequestCancel, groupId, requestId), ct);
        return await client.ExecuteAsync<GroupJoinRequestContractData>(op)
            .ConfigureAwait(false);
    }

    /// <see cref="IBffSocialClient.InviteGroupMemberAsync"/>
    public async Task<GroupJoinRequestContractData> InviteGroupMemberAsync(string groupId, string userId, CancellationToken ct = default)
    {
        // The invited user's id goes in the query string of a POST to the invitations path. The
        // result uses the join-request contract, the same type as the join-request methods.
        var op = client.CreatePostOperation(options.BffUrlHost, string.Format(GroupInvitations, groupId), ct)
            .WithQuery(UserIdParamName, userId);
        return await client.ExecuteAsync<GroupJoinRequestContractData>(op)
            .ConfigureAwait(false);
    }

    /// <see cref="IBffSocialClient.AcceptGroupInvitationAsync"/>
    public async Task<GroupJoinRequestContractData> AcceptGroupInvitationAsync(string groupId, string requestId, CancellationToken ct = default)
    {
        // requestId identifies the invitation and fills {1} of the accept template.
        var op = client.CreatePostOperation(options.BffUrlHost, string.Format(GroupInvitationAccept, groupId, requestId), ct);
        return await client.ExecuteAsync<GroupJoinRequestContractData>(op)
            .ConfigureAwait(false);
    }

    /// <see cref="IBffSocialClient.DeclineGroupInvitationAsync"/>
    public async Task<GroupJoinRequestContractData> DeclineGroupInvitationAsync(string groupId, string requestId, CancellationToken ct = default)
    {
        // Decline counterpart of AcceptGroupInvitationAsync, with the same id order.
        var op = client.CreatePostOperation(options.BffUrlHost, string.Format(GroupInvitationDecline, groupId, requestId), ct);
        return await client.ExecuteAsync<GroupJoinRequestContractData>(op)
            .ConfigureAwait(false);
    }

    /// <see cref="IBffSocialClient.GetUserJoinRequestsAsync"/>
    public async Task<List<GroupJoinRequestContractData>> GetUserJoinRequestsAsync(GroupJoinRequestStatus? status, GroupJoinRequestType? type, int? offset, int? limit, CancellationToken ct = default)
    {
        // Same status, type, offset and limit query set as GetGroupJoinRequestsAsync, but on the
        // fixed user requests path with no group id.
        var op = client.CreateGetOperation(options.BffUrlHost, UserRequests, ct)
            .WithQuery(StatusParamName, (int?)status)
            .WithQuery(TypeParamName, (int?)type)
            .WithQuery(OffsetParamName, offset)
            .WithQuery(LimitParamName, limit);
        return await client.ExecuteAsync<List<GroupJoinRequestContractData>>(op)
            .ConfigureAwait(false);
    }

    /// <see cref="IBffSocialClient.GetGroupMemberAsync"/>
    public async Task<GroupUserContractData> GetGroupMemberAsync(string groupId, string userId, CancellationToken ct = default)
    {
        // Both ids go into the path, the group first and the user second.
        var op = client.CreateGetOperation(options.BffUrlHost, string.Format(GroupMember, groupId, userId), ct);
        return await client.ExecuteAsync<GroupUserContractData>(op)
            .ConfigureAwait(false);
    }

    /// <see cref="IBffSocialClient.GetGroupMembersAsync"/>
    public async Task<List<GroupUserContractData>> GetGroupMembersAsync(string groupId, int? limit = null, int? offset = null, GroupUserRole? role = null, string sort = null, string order = null, CancellationToken ct = default)
    {
        // The role key is written as the literal "role" rather than a constant, and role is cast
        // to int? like the other enums.
        var op = client.CreateGetOperation(options.BffUrlHost, string.Format(GroupMembers, groupId), ct)
            .WithQuery(LimitParamName, limit)
            .WithQuery(OffsetParamName, offset)
            .WithQuery("role", (int?)role)
            .WithQuery(SortParamName, sort)
            .WithQuery(OrderParamName, order);
        return await client.ExecuteAsync<List<GroupUserContractData>>(op)
            .ConfigureAwait(false);
    }

    /// <see cref="IBffSocialClient.GetGroupFeedAsync"/>
    public async Task<GroupFeedContractData> GetGroupFeedAsync(string groupId, string after = null, string before = null, int? limit = null, CancellationToken ct = default)
    {
        // after and before are passed as the caller's strings without parsing; all three paging
        // values are optional.
        var op = client.CreateGetOperation(options.BffUrlHost, string.Format(GroupFeed, groupId), ct)
            .WithQuery(AfterParamName, after)
            .WithQuery(BeforeParamName, before)
            .WithQuery(LimitParamName, limit);
        return await client.ExecuteAsync<GroupFeedContractData>(op)
            .ConfigureAwait(false);
    }

    /// <see cref="IBffSocialClient.GetGroupFeedPostAsync"/>
    public async Task<GroupFeedItemContractData> GetGroupFeedPostAsync(string groupId, string postId, CancellationToken ct = default)
    {
        // Same GroupFeedItem path that DeleteGroupFeedPostAsync uses with DELETE.
        var op = client.CreateGetOperation(options.BffUrlHost, string.Format(GroupFeedItem, groupId, postId), ct);
        return await client.ExecuteAsync<GroupFeedItemContractData>(op)
            .ConfigureAwait(false);
    }

    /// <see cref="IBffSocialClient.GetGroupFeedPinnedPostAsync"/>
    public async Task<GroupFeedItemContractData> GetGroupFeedPinnedPostAsync(string groupId, CancellationToken ct = default)
    {
        // The pinned post is addressed by group only, with no post id.
        var op = client.CreateGetOperation(options.BffUrlHost, string.Format(GroupFeedPinned, groupId), ct);
        return await client.ExecuteAsync<GroupFeedItemContractData>(op)
            .ConfigureAwait(false);
    }

    /// <see cref="IBffSocialClient.PostGroupFeedPostAsync"/>
    public async Task<GroupFeedItemContractData> PostGroupFeedPostAsync(string groupId, string content, CancellationToken ct = default)
    {
        // The text travels in a request body object, not the query, on the same path that
        // GetGroupFeedAsync reads.
        var op = client.CreatePostOperation(options.BffUrlHost, string.Format(GroupFeed, groupId), ct)
            .WithBody(new PostGroupFeedPostRequestBody { Content = content });
        return await client.ExecuteAsync<GroupFeedItemContractData>(op)
            .ConfigureAwait(false);
    }

    /// <see cref="IBffSocialClient.PinGroupFeedPostAsync"/>
    public async Task<GroupFeedItemContractData> PinGroupFeedPostAsync(string groupId, string postId, CancellationToken ct = default)
    {
        // POST with no body on the pin path; returns the post.
        var op = client.CreatePostOperation(options.BffUrlHost, string.Format(GroupFeedItemPin, groupId, postId), ct);
        return await client.ExecuteAsync<GroupFeedItemContractData>(op)
            .ConfigureAwait(false);
    }

    /// <see cref="IBffSocialClient.UnpinGroupFeedPostAsync"/>
    public async Task<GroupFeedItemContractData> UnpinGroupFeedPostAsync(string groupId, string postId, CancellationToken ct = default)
    {
        // DELETE on the same path that PinGroupFeedPostAsync POSTs to, returning the post rather
        // than nothing.
        var op = client.CreateDeleteOperation(options.BffUrlHost, string.Format(GroupFeedItemPin, groupId, postId), ct);
        return await client.ExecuteAsync<GroupFeedItemContractData>(op)
            .ConfigureAwait(false);
    }

    /// <see cref="IBffSocialClient.DeleteGroupFeedPostAsync"/>
    public async Task DeleteGroupFeedPostAsync(string groupId, string postId, CancellationToken ct = default)
    {
        // Untyped execute, so the caller gets no data back after deleting the post.
        var op = client.CreateDeleteOperation(options.BffUrlHost, string.Format(GroupFeedItem, groupId, postId), ct);
        await client.ExecuteAsync(op)
            .ConfigureAwait(false);
    }

    /// <see cref="IBffSocialClient.GetGroupFeedPostCommentsAsync"/>
    public async Task<GroupFeedCommentsContractData> GetGroupFeedPostCommentsAsync(string groupId, string postId, string after = null, string before = null, int? limit = null, CancellationToken ct = default)
    {
        // Uses the same after, before and limit paging keys as the group feed, on the post's
        // comments path.
        var op = client.CreateGetOperation(options.BffUrlHost, string.Format(GroupFeedItemComments, groupId, postId), ct)
            .WithQuery(AfterParamName, after)
            .WithQuery(BeforeParamName, before)
            .WithQuery(LimitParamName, limit);
        return await client.ExecuteAsync<GroupFeedCommentsContractData>(op)
            .ConfigureAwait(false);
    }

    /// <see cref="IBffSocialClient.PostGroupFeedPostCommentAsync"/>
    public async Task<GroupFeedCommentItemContractData> PostGroupFeedPostCommentAsync(string groupId, string postId, string content, CancellationToken ct = default)
    {
        // The comment text goes in a body object POSTed to the same comments path that the comment
        // list reads.
        var op = client.CreatePostOperation(options.BffUrlHost, string.Format(GroupFeedItemComments, groupId, postId), ct)
            .WithBody(new PostGroupFeedPostCommentRequestBody { Content = content });
        return await client.ExecuteAsync<GroupFeedCommentItemContractData>(op)
            .ConfigureAwait(false);
    }

    /// <see cref="IBffSocialClient.DeleteGroupFeedPostCommentAsync"/>
    public async Task DeleteGroupFeedPostCommentAsync(string groupId, string postId, string commentId, CancellationToken ct = default)
    {
        // Needs all three ids, filled into the GroupFeedItemComment template in the order group,
        // post, comment.
        var op = client.CreateDeleteOperation(options.BffUrlHost, string.Format(GroupFeedItemComment, groupId, postId, commentId), ct);
        await client.ExecuteAsync(op)
            .ConfigureAwait(false);
    }

    /// <see cref="IBffSocialClient.GetGroupMessageboardAsync"/>
    [Obsolete("User messages only. Replaced by GetGroupMessageboardEntriesAsync.")]
    [LastVersionUsed("4.7", Note = "User messages only. Replaced by GetGroupMessageboardEntriesAsync.")]
    public async Task<GroupMessageboardContractData> GetGroupMessageboardAsync(string groupId, string after = null, string before = null, int? limit = null, string authorId = null, CancellationToken ct = default)
    {
        // Obsolete reader: cursor values and authorId come in as separate arguments, on the older
        // messageboard path.
        var op = client.CreateGetOperation(options.BffUrlHost, string.Format(GroupMessageboard, groupId), ct)
            .WithQuery(AfterParamName, after)
            .WithQuery(BeforeParamName, before)
            .WithQuery(LimitParamName, limit)
            .WithQuery(AuthorIdParamName, authorId);
        return await client.ExecuteAsync<GroupMessageboardContractData>(op)
            .ConfigureAwait(false);
    }

    /// <see cref="IBffSocialClient.GetGroupMessageboardEntriesAsync"/>
    public async Task<GroupMessageboardEntriesContractData> GetGroupMessageboardEntriesAsync(string groupId, MessageboardPageRequestParam page = null, string authorId = null, CancellationToken ct = default)
    {
        // The cursor values come from page.Cursor; a null page or a null Cursor leaves after,
        // before and limit all null. authorId is independent of page.
        var op = client.CreateGetOperation(options.BffUrlHost, string.Format(GroupMessageboardEntries, groupId), ct)
            .WithQuery(AfterParamName, page?.Cursor?.After)
            .WithQuery(BeforeParamName, page?.Cursor?.Before)
            .WithQuery(LimitParamName, page?.Cursor?.Limit)
            .WithQuery(AuthorIdParamName, authorId);
        // Added outside the chain because it is conditional and needs the overload that takes a
        // format string; when NewerPageOldestAt is null no call is made for it.
        if(page?.NewerPageOldestAt is not null)
        {
            // The timestamp is written with seven fractional digits, the full 100-nanosecond tick
            // precision of DateTime, so the server gets the exact boundary the previous page
            // returned. The trailing Z is literal text; WithQuery converts a local-kind value to
            // UTC first.
            op.WithQuery(NewerPageOldestAtParamName, page.NewerPageOldestAt.Value, PreciseUtcTimeFormat);
        }
        // Returns the entries contract, not the older GroupMessageboardContractData.
        return await client.ExecuteAsync<GroupMessageboardEntriesContractData>(op)
            .ConfigureAwait(false);
    }

    /// <see cref="IBffSocialClient.PostGroupMessageboardMessageAsync"/>
    public async Task<GroupMessageboardItemContractData> PostGroupMessageboardMessageAsync(string groupId, string content, CancellationToken ct = default)
    {
        // POSTs the message in a body object to the GroupMessageboard path, the one the obsolete
        // reader GETs.
        var op = client.CreatePostOperation(options.BffUrlHost, string.Format(GroupMessageboard, groupId), ct)
            .WithBody(new PostGroupMessageboardMessageRequestBody { Content = content });
        return await client.ExecuteAsync<GroupMessageboardItemContractData>(op)
            .ConfigureAwait(false);
    }

    /// <see cref="IBffSocialClient.GetGroupMessageboardLastReadAsync"/>
    public async Task<GroupMessageboardLastReadContractData> GetGroupMessageboardLastReadAsync(string groupId, CancellationToken ct = default)
    {
        // GET on the last-read path, which UpdateGroupMessageboardLastReadAsync PUTs to.
        var op = client.CreateGetOperation(options.BffUrlHost, string.Format(GroupMessageboardLastRead, groupId), ct);
        return await client.ExecuteAsync<GroupMessageboardLastReadContractData>(op)
            .ConfigureAwait(false);
    }

    /// <see cref="IBffSocialClient.UpdateGroupMessageboardLastReadAsync"/>
    public async Task<GroupMessageboardLastReadContractData> UpdateGroupMessageboardLastReadAsync(string groupId, string messageId, CancellationToken ct = default)
    {
        // PUT with the message id in the body; the response is the updated last-read state.
        var op = client.CreatePutOperation(options.BffUrlHost, string.Format(GroupMessageboardLastRead, groupId), ct)
            .WithBody(new UpdateMessageboardLastReadRequestBody { MessageId = messageId });
        return await client.ExecuteAsync<GroupMessageboardLastReadContractData>(op)
            .ConfigureAwait(false);
    }

    /// <see cref="IBffSocialClient.ShareGroupAsync"/>
    public async Task ShareGroupAsync(string groupId, string toUserId, CancellationToken ct = default)
    {
        // Body-less POST with the recipient in the path; the caller gets no data back.
        var op = client.CreatePostOperation(options.BffUrlHost, string.Format(GroupShare, groupId, toUserId), ct);
        await client.ExecuteAsync(op)
            .ConfigureAwait(false);
    }

    /// <see cref="IBffSocialClient.GetGroupPermissionsAsync"/>
    public async Task<GroupPermissionsContractData> GetGroupPermissionsAsync(string groupId, CancellationToken ct = default)
    {
        // Reads the group's permissions with a GET that carries only the group id.
        var op = client.CreateGetOperation(options.BffUrlHost, string.Format(GroupPermissions, groupId), ct);
        return await client.ExecuteAsync<GroupPermissionsContractData>(op)
            .ConfigureAwait(false);
    }

    /// <see cref="IBffSocialClient.CreateReportAsync"/>
    public async Task<ReportContractData> CreateReportAsync(ReportSubjectType subjectType, string subjectId, string reason, CancellationToken ct = default)
    {
        // Subject type, subject id and reason all go in the body, since the Report path has no
        // placeholder.
        var op = client.CreatePostOperation(options.BffUrlHost, Report, ct)
            .WithBody(new CreateReportRequestBody { SubjectType = subjectType, SubjectId = subjectId, Reason = reason });
        return await client.ExecuteAsync<ReportContractData>(op)
            .ConfigureAwait(false);
    }

    /// <see cref="IBffSocialClient.DeleteGroupMessageboardMessageAsync"/>
    public async Task DeleteGroupMessageboardMessageAsync(string groupId, string messageId, CancellationToken ct = default)
    {
        // Deletes through the GroupMessageboardItem path, filled with group id then message id;
        // the caller gets no data back.
        var op = client.CreateDeleteOperation(options.BffUrlHost, string.Format(GroupMessageboardItem, groupId, messageId), ct);
        await client.ExecuteAsync(op)
            .ConfigureAwait(false);
    }
}
