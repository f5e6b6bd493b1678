/*
 * Wraps the BFF social client for clubs, communities, group join requests and invitations,
 * members, messageboards, feeds, search, permissions and reports, turning each contract response
 * into the app's own data model. Most calls share one error pattern: a cancellation of the
 * caller's token is logged at Debug and rethrown, and other failures are logged and become null,
 * false or nothing. Join club, leave group, send join request and accept invitation instead turn
 * BFF errors into a SocialException. Club reads and changes feed a cached club id; when it
 * changes, OnUserClubLoaded fires, which moves the club chat to the new club, and the user profile
 * is refreshed in the background. A few helpers read author names, avatars, clubs and career level
 * from the profile and career managers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Client.Model.Exceptions;
using SoldeTia.Bff.Model.Requests;
using SoldeTia.Bff.Model.Response;
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.Career;
using Sydenor.Backend.Career.Model;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Network.SignalR.Hubs.ServerEvent;
using Sydenor.Backend.Search;
using Sydenor.Backend.Social.Club;
using Sydenor.Backend.Social.Club.Chat;
using Sydenor.Backend.Social.Club.Model;
using Sydenor.Backend.Social.Community.Model;
using Sydenor.Backend.Social.Model;
using Sydenor.Backend.Social.Search.Model;
using Sydenor.Backend.User;
using PeldaRia.Logging;
using PeldaRia.Utils;
using PeldaRia.Utils.Threading;

namespace Sydenor.Backend.Social
{
    /// <summary>
    /// Disposing this manager disposes the club chat controller, which the constructor ties to club
    /// changes through OnUserClubLoaded.
    /// </summary>
    public class SocialManager : IDisposable
    {
        /// <summary>
        /// One logger shared by all instances; every catch block below writes to it.
        /// </summary>
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Every group, club, community, feed and messageboard call goes through this client; the
        /// methods here only add mapping, logging and error translation.
        /// </summary>
        private readonly IBffSocialClient   socialClient;
        /// <summary>
        /// Used for author lookups, the current user's id and the post-change profile refresh in
        /// UpdateUserClub.
        /// </summary>
        private readonly IUserProfileManager userProfileManager;
        private readonly IEventAggregator   messenger;
        private readonly ServerEventHub     serverEventHub;
        /// <summary>
        /// Only GetAvatarCareerLevel reads it, and only for the current user.
        /// </summary>
        private readonly CareerManager      careerManager;

        /// <summary>
        /// Created on first read with this manager and the same messenger, profile manager and hub,
        /// then reused. The club-change handler and Dispose both go through this property rather
        /// than the field.
        /// </summary>
        public ClubChatController ClubChatController => clubChatController ?? (clubChatController = new ClubChatController(this, messenger, userProfileManager, serverEventHub));
        private ClubChatController clubChatController;

        /// <summary>
        /// Raised only from UserClubLoaded, and only when the club id differs from the last one
        /// seen; the argument is the new club id, or null once the user has no club.
        /// </summary>
        public event Action<string> OnUserClubLoaded;

        public SocialManager(
            IBffSocialClient socialClient,
            IUserProfileManager userProfileManager,
            CareerManager careerManager,
            IEventAggregator messenger,
            ServerEventHub serverEventHub
        )
        {
            // The first four dependencies are required and fail fast with ArgumentNullException.
            this.socialClient = socialClient ?? throw new ArgumentNullException(nameof(socialClient));
            this.userProfileManager = userProfileManager ?? throw new ArgumentNullException(nameof(userProfileManager));
            this.careerManager = careerManager ?? throw new ArgumentNullException(nameof(careerManager));
            this.messenger = messenger ?? throw new ArgumentNullException(nameof(messenger));

            // serverEventHub has no null check; it is stored as given and later passed to the chat
            // controller.
            this.serverEventHub = serverEventHub;

            // Subscribed at construction so the first club change already reaches the chat
            // controller; reading ClubChatController here is also what creates it the first time a
            // club id is reported.
            OnUserClubLoaded += async newClubId =>
            {
                await ClubChatController.OnClubChangedAsync(newClubId);
            };
        }

        #region Club

        /// <summary>
        /// Loads the signed-in user's club. A null response or a 404 yields null, with the 404 not
        /// logged. Any other non-cancel failure is logged and also yields null. A successful call
        /// updates the cached club id.
        /// </summary>
        public async Task<ClubDetailData> GetUserClubAsync(CancellationToken ct = default)
        {
            try
            {
                // A null response means the user has no club and still flows into UserClubLoaded
                // below.
                var contractData = await socialClient.GetUserClubAsync(ct);
                // Runs before wrapping, so listeners see the change even if the caller ignores the
                // result. A null response passes null, which counts as a change when a club was
                // recorded before. Example: the cache holds "A" and the server returns nothing, so
                // null is reported and the chat switches off "A".
                UserClubLoaded(contractData?.Id);
                return contractData == null ? null : new ClubDetailData(contractData);
            }
            catch(OperationCanceledException e) when (ct.IsCancellationRequested)
            {
                // The when filter lets only cancellation of the caller's own token reach this
                // block, which logs and rethrows. An OperationCanceledException from any other
                // source falls to the general catch below and returns null.
                Log.Debug(e, "Load user's club data cancelled");
                throw;
            }
            catch(Exception e)
            {
                // A 404 from the BFF means no club here, so it is kept out of the log. This path
                // does not call UserClubLoaded, so the cached club id keeps its old value.
                if (e is BffApiException apiException && (int)apiException.StatusCode == 404)
                {
                    // User does not have a club - do not log this.
                }
                else
                {
                    Log.Warn(e, "Unable to load user's club data {Cause}", e.Message);
                }

                // Callers cannot tell a failed load from a user without a club; both come back as
                // null.
                return null;
            }
        }

        /// <summary>
        /// Unlike GetUserClubAsync this does not touch the cached club id, and every non-cancel
        /// failure, 404 included, is logged as a warning.
        /// </summary>
        public async Task<ClubDetailData> GetClubDetailAsync(string clubId, CancellationToken ct = default)
        {
            try
            {
                var contractData = await socialClient.GetClubDetailAsync(clubId, ct);
                return contractData == null ? null : new ClubDetailData(contractData);
            }
            catch(OperationCanceledException e) when (ct.IsCancellationRequested)
            {
                Log.Debug(e, "Load club detail data cancelled [ClubId: {ClubId}]", clubId);
                throw;
            }
            catch(Exception e)
            {
                Log.Warn(e, "Unable to load club detail data {Cause}", e.Message);
                return null;
            }
        }

        /// <summary>
        /// Joins a club and reports the returned club id as the user's club, which drives the chat
        /// switch and profile refresh before the result is returned.
        /// </summary>
        public async Task<ClubData> JoinClubAsync(string clubId, CancellationToken ct = default)
        {
            try
            {
                // The response's Id, not the requested clubId, is what gets cached, so the
                // server's answer decides which club the user is in.
                var contractData = await socialClient.JoinClubAsync(clubId, ct);
                UserClubLoaded(contractData?.Id);
                return new ClubData(contractData);
            }
            catch(OperationCanceledException e) when (ct.IsCancellationRequested)
            {
                Log.Debug(e, "Join club cancelled [ClubId: {ClubId}]", clubId);
                throw;
            }
            catch(BffApiErrorException ex)
            {
                // Only BffApiErrorException is caught here and rethrown as a SocialException
                // tagged "joinGroup". Other exceptions, including cancellations not from ct,
                // propagate unchanged.
                Log.Warn(ex, "Unable to join club {ClubId} - BFF Error {ErrorMessage}", clubId, ex.Message);
                throw GenerateSocialException(ex, "joinGroup");
            }
        }

        #endregion

        #region Community

        /// <summary>
        /// Community joins do not affect the cached club id; any non-cancel failure is logged and
        /// returns null.
        /// </summary>
        public async Task<CommunityData> JoinCommunityAsync(string communityId, CancellationToken ct = default)
        {
            try
            {
                var contractData = await socialClient.JoinCommunityAsync(communityId, ct);
                return new CommunityData(contractData);
            }
            catch(OperationCanceledException e) when (ct.IsCancellationRequested)
            {
                Log.Debug(e, "Join community cancelled [CommunityId: {CommunityId}]", communityId);
                throw;
            }
            catch(Exception e)
            {
                Log.Warn(e, "Unable to join community {CommunityId} {Cause}", communityId, e.Message);
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Leaves a club or community. The caller's isClub flag alone decides whether the cached
        /// club id is cleared; groupId is not compared with the cached id.
        /// </summary>
        public async Task LeaveGroupAsync(string groupId, bool isClub, CancellationToken ct = default)
        {
            try
            {
                await socialClient.LeaveGroupAsync(groupId, ct);
                // Runs only after the server call succeeds, so a failed leave keeps the current
                // club and chat.
                if(isClub){
                    // Reporting null raises OnUserClubLoaded(null) when a club was cached, and
                    // starts a profile check that the user no longer has a club.
                    UserClubLoaded(null);
                }
            }
            catch(OperationCanceledException e) when (ct.IsCancellationRequested)
            {
                Log.Debug(e, "Leave group cancelled [GroupId: {GroupId}]", groupId);
                throw;
            }
            catch(BffApiErrorException ex)
            {
                Log.Warn(ex, "Unable to leave group {GroupId} {Cause}", groupId, ex.Message);
                // BFF errors become a SocialException tagged "leaveGroup"; other exceptions
                // propagate as is.
                throw GenerateSocialException(ex, "leaveGroup");
            }
        }

        /// <summary>
        /// Sends the current user's request to join a group and returns the created request; BFF
        /// errors surface as SocialException instead of null.
        /// </summary>
        public async Task<GroupJoinRequestData> JoinGroupRequestAsync(string groupId, CancellationToken ct = default)
        {
            try
            {
                var contractData = await socialClient.JoinGroupRequestAsync(groupId, ct);
                return new GroupJoinRequestData(contractData);
            }
            catch(OperationCanceledException e) when (ct.IsCancellationRequested)
            {
                Log.Debug(e, "Send join group request cancelled [GroupId: {GroupId}]", groupId);
                throw;
            }
            catch(BffApiErrorException ex)
            {
                // Logs the message from the error payload (ex.Error.Message), not the exception's
                // own Message as the other translated calls do.
                Log.Warn(ex, "Unable to send join group request {GroupId} - BFF Error {ErrorMessage}", groupId, ex.Error.Message);
                throw GenerateSocialException(ex, "submitJoinRequest");
            }
        }

        /// <summary>
        /// Lists join requests for one group, optionally filtered by status and type and paged by
        /// offset and limit; null filters and paging are passed to the client unchanged.
        /// </summary>
        public async Task<List<GroupJoinRequestData>> GetGroupJoinRequestsAsync(string groupId, GroupJoinRequestStatus? status, GroupJoinRequestType? type, int? offset, int? limit, CancellationToken ct = default)
        {
            try
            {
                var contractData = await socialClient.GetGroupJoinRequestsAsync(groupId, status, type, offset, limit, ct);
                // Each contract item is wrapped one by one in list order, so the result keeps the
                // server's order.
                var result = new List<GroupJoinRequestData>();
                foreach(var data in contractData)
                {
                    result.Add(new GroupJoinRequestData(data));
                }

                // An empty list means the call worked and found nothing; null (from the catch
                // below) means it failed.
                return result;
            }
            catch(OperationCanceledException e) when (ct.IsCancellationRequested)
            {
                Log.Debug(e, "Get join requests for group cancelled [GroupId: {GroupId}]", groupId);
                throw;
            }
            catch(Exception e)
            {
                Log.Warn(e, "Unable to get join requests for group {GroupId} {Cause}", groupId, e.Message);
                return null;
            }
        }

        /// <summary>
        /// Approve, decline and cancel of a specific request share one shape: the request id
        /// identifies the request within groupId, the server's updated request is returned, and any
        /// non-cancel failure is logged and returns null.
        /// </summary>
        public async Task<GroupJoinRequestData> ApproveGroupJoinRequestAsync(string groupId, string requestId, CancellationToken ct = default)
        {
            try
            {
                var contractData = await socialClient.ApproveGroupJoinRequestAsync(groupId, requestId, ct);
                return new GroupJoinRequestData(contractData);
            }
            catch(OperationCanceledException e) when (ct.IsCancellationRequested)
            {
                Log.Debug(e, "Approve join request for group cancelled [RequestId: {RequestId}, GroupId: {GroupId}]", requestId, groupId);
                throw;
            }
            catch(Exception e)
            {
                Log.Warn(e, "Unable to approve join request {RequestId} for group {GroupId} {Cause}", requestId, groupId, e.Message);
                return null;
            }
        }

        public async Task<GroupJoinRequestData> DeclineGroupJoinRequestAsync(string groupId, string requestId, CancellationToken ct = default)
        {
            try
            {
                var contractData = await socialClient.DeclineGroupJoinRequestAsync(groupId, requestId, ct);
                return new GroupJoinRequestData(contractData);
            }
            catch(OperationCanceledException e) when (ct.IsCancellationRequested)
            {
                Log.Debug(e, "Decline join request for group cancelled [RequestId: {RequestId}, GroupId: {GroupId}]", requestId, groupId);
                throw;
            }
            catch(Exception e)
            {
                Log.Warn(e, "Unable to decline join request {RequestId} for group {GroupId} {Cause}", requestId, groupId, e.Message);
                return null;
            }
        }

        public async Task<GroupJoinRequestData> CancelGroupJoinRequestAsync(string groupId, string requestId, CancellationToken ct = default)
        {
            try
            {
                var contractData = await socialClient.CancelGroupJoinRequestAsync(groupId, requestId, ct);
                return new GroupJoinRequestData(contractData);
            }
            catch(OperationCanceledException e) when (ct.IsCancellationRequested)
            {
                Log.Debug(e, "Cancel join request for group cancelled [RequestId: {RequestId}, GroupId: {GroupId}]", requestId, groupId);
                throw;
            }
            catch(Exception e)
            {
                Log.Warn(e, "Unable to cancel join request {RequestId} for group {GroupId} {Cause}", requestId, groupId, e.Message);
                return null;
            }
        }

        /// <summary>
        /// Creates an invitation for userId and returns it as a GroupJoinRequestData, the same
        /// model used for join requests.
        /// </summary>
        public async Task<GroupJoinRequestData> InviteGroupMemberAsync(string groupId, string userId, CancellationToken ct = default)
        {
            try
            {
                var contractData = await socialClient.InviteGroupMemberAsync(groupId, userId, ct);
                return new GroupJoinRequestData(contractData);
            }
            catch(OperationCanceledException e) when (ct.IsCancellationRequested)
            {
                Log.Debug(e, "Invite user to group cancelled [UserId: {UserId}, GroupId: {GroupId}]", userId, groupId);
                throw;
            }
            catch(Exception e)
            {
                Log.Warn(e, "Unable to invite user {UserId} to group {GroupId} {Cause}", userId, groupId, e.Message);
                return null;
            }
        }

        /// <summary>
        /// Accepting an invitation does not update the cached club id, even when the group is a
        /// club; BFF errors are rethrown as a SocialException tagged "acceptInvitation".
        /// </summary>
        public async Task<GroupJoinRequestData> AcceptGroupInvitationAsync(string groupId, string requestId, CancellationToken ct = default)
        {
            try
            {
                var contractData = await socialClient.AcceptGroupInvitationAsync(groupId, requestId, ct);
                return new GroupJoinRequestData(contractData);
            }
            catch(OperationCanceledException e) when (ct.IsCancellationRequested)
            {
                Log.Debug(e, "Accept invitation for group cancelled [RequestId: {RequestId}, GroupId: {GroupId}]", requestId, groupId);
                throw;
            }
            catch(BffApiErrorException ex)
            {
                Log.Warn(ex, "Unable to accept invitation {RequestId} for group {GroupId} {Cause}", requestId, groupId, ex.Message);
                throw GenerateSocialException(ex, "acceptInvitation");
            }
        }

        public async Task<GroupJoinRequestData> DeclineGroupInvitationAsync(string groupId, string requestId, CancellationToken ct = default)
        {
            try
            {
                var contractData = await socialClient.DeclineGroupInvitationAsync(groupId, requestId, ct);
                return new GroupJoinRequestData(contractData);
            }
            catch(OperationCanceledException e) when (ct.IsCancellationRequested)
            {
                Log.Debug(e, "Decline invitation for group cancelled [RequestId: {RequestId}, GroupId: {GroupId}]", requestId, groupId);
                throw;
            }
            catch(Exception e)
            {
                Log.Warn(e, "Unable to decline invitation {RequestId} for group {GroupId} {Cause}", requestId, groupId, e.Message);
                return null;
            }
        }

        /// <summary>
        /// The current user's own requests and invitations across all groups; the helpers below
        /// build on this with Pending status and no paging.
        /// </summary>
        public async Task<List<GroupJoinRequestData>> GetUserJoinRequestsAsync(GroupJoinRequestStatus? status, GroupJoinRequestType? type, int? offset, int? limit, CancellationToken ct = default)
        {
            try
            {
                var contractData = await socialClient.GetUserJoinRequestsAsync(status, type, offset, limit, ct);
                var result = new List<GroupJoinRequestData>();
                foreach(var data in contractData)
                {
                    result.Add(new GroupJoinRequestData(data));
                }

                // As with the per-group list, empty means none found and null means the call
                // failed.
                return result;
            }
            catch(OperationCanceledException e) when (ct.IsCancellationRequested)
            {
                Log.Debug(e, "Get user join requests cancelled");
                throw;
            }
            catch(Exception e)
            {
                Log.Warn(e, "Unable to get user join requests {Cause}", e.Message);
                return null;
            }
        }

        /// <summary>
        ///     Checks whether user has pending request for the group.
        /// </summary>
        public async Task<bool> HasPendingJoinRequestAsync(string groupId, CancellationToken ct = default)
        {
            try
            {
                // Only pending requests of type Request are checked; a pending invitation for the
                // same group does not count. Offset and limit are null, so paging is left to the
                // server.
                var contractData = await GetUserJoinRequestsAsync(GroupJoinRequestStatus.Pending, GroupJoinRequestType.Request, null, null, ct);
                // GetUserJoinRequestsAsync already turns failures into null, so a failed lookup
                // reads as no pending request.
                if(contractData == null)
                    return false;

                // True if any pending request's GroupId equals groupId, using ordinary string
                // equality.
                var pendingRequest = contractData.Exists((request) => request.GroupId == groupId);
                return pendingRequest;
            }
            catch(OperationCanceledException e) when (ct.IsCancellationRequested)
            {
                Log.Debug(e, "Check pending join request for group cancelled [GroupId: {GroupId}]", groupId);
                throw;
            }
            catch(Exception e)
            {
                Log.Warn(e, "Unable to check pending join request for group {GroupId} {Cause}", groupId, e.Message);
                return false;
            }
        }

        /// <summary>
        ///     Returns user's pending invitation for the group.
        /// </summary>
        public async Task<GroupJoinRequestData> GetPendingInvitationByGroupIdAsync(string groupId, CancellationToken ct = default)
        {
            try
            {
                // Looks only at pending invitations; Find gives the first matching one in list
                // order, or null when there is none or the lookup failed.
                var contractData = await GetUserJoinRequestsAsync(GroupJoinRequestStatus.Pending, GroupJoinRequestType.Invitation, null, null, ct);
                var pendingInvitation = contractData?.Find((request) => request.GroupId == groupId);
                return pendingInvitation;
            }
            catch(OperationCanceledException e) when (ct.IsCancellationRequested)
            {
                Log.Debug(e, "Check pending invitation for group cancelled [GroupId: {GroupId}]", groupId);
                throw;
            }
            catch(Exception e)
            {
                Log.Warn(e, "Unable to check pending invitation for group {GroupId} {Cause}", groupId, e.Message);
                return null;
            }
        }

        /// <summary>
        ///     Returns user's pending request (for all group).
        /// </summary>
        public async Task<GroupJoinRequestData> GetPendingRequestAsync(CancellationToken ct = default)
        {
            try
            {
                // Same query as HasPendingJoinRequestAsync, but across all groups.
                var contractData = await GetUserJoinRequestsAsync(GroupJoinRequestStatus.Pending, GroupJoinRequestType.Request, null, null, ct);
                if(contractData == null || contractData.Count == 0)
                    return null;

                // Only the first pending request in the server's order is returned; any others are
                // ignored.
                var request = contractData[0];
                return request;
            }
            catch(OperationCanceledException e) when (ct.IsCancellationRequested)
            {
                Log.Debug(e, "Check pending request cancelled");
                throw;
            }
            catch(Exception e)
            {
                Log.Warn(e, "Unable to check pending request {Cause}", e.Message);
                return null;
            }
        }

        /// <summary>
        /// Cancels by group rather than by request id: it first looks up the user's pending
        /// requests, takes the first one for groupId, then cancels it by its id.
        /// </summary>
        public async Task<GroupJoinRequestData> CancelGroupJoinRequestByGroupIdAsync(string groupId, CancellationToken ct = default)
        {
            try
            {
                var contractData = await GetUserJoinRequestsAsync(GroupJoinRequestStatus.Pending, GroupJoinRequestType.Request, null, null, ct);
                // Null here means the lookup itself failed, since an empty result would be an
                // empty list and fall through to the Find below.
                if(contractData == null)
                {
                    Log.Warn("Unable to cancel join request for group {GroupId} - no pending requests found", groupId);
                    return null;
                }

                // No match means there is nothing to cancel for this group; the call returns null
                // after a warning and sends no cancel request.
                var pendingRequest = contractData.Find((request) => request.GroupId == groupId);
                if(pendingRequest == null)
                {
                    Log.Warn("Unable to cancel join request for group {GroupId} - no matching pending request found", groupId);
                    return null;
                }

                // CancelGroupJoinRequestAsync logs and returns null on its own failures, so null
                // from this method covers both no request found and a failed cancel.
                var requestData = await CancelGroupJoinRequestAsync(groupId, pendingRequest.Id, ct);
                return requestData;
            }
            catch(OperationCanceledException e) when (ct.IsCancellationRequested)
            {
                Log.Debug(e, "Cancel join request for group cancelled [GroupId: {GroupId}]", groupId);
                throw;
            }
            catch(Exception e)
            {
                Log.Warn(e, "Unable to cancel join request for group {GroupId} {Cause}", groupId, e.Message);
                return null;
            }
        }

        /// <summary>
        /// Pages through group members with limit before offset; for example page three at 20 per
        /// page is limit 20, offset 40. A null role lists all roles.
        /// </summary>
        public async Task<List<GroupUserData>> GetGroupMembersAsync(string groupId, int limit = 20, int offset = 0, GroupUserRole? role = null, CancellationToken ct = default)
        {
            try
            {
                // "role" and null are fixed arguments passed with every call; limit, offset and
                // role come from the caller.
                var contractData = await socialClient.GetGroupMembersAsync(groupId, limit, offset, role, "role", null, ct);
                var result = new List<GroupUserData>();
                foreach(var data in contractData)
                {
                    result.Add(new GroupUserData(data));
                }

                return result;
            }
            catch(OperationCanceledException e) when (ct.IsCancellationRequested)
            {
                Log.Debug(e, "Get members for group cancelled [GroupId: {GroupId}]", groupId);
                throw;
            }
            catch(Exception e)
            {
                Log.Warn(e, "Unable to get members for group {GroupId} {Cause}", groupId, e.Message);
                return null;
            }
        }

        /// <summary>
        /// Fetches one user's membership in a group; a 404 means the user is not a member and
        /// returns null without a log entry.
        /// </summary>
        public async Task<GroupUserData> GetGroupMemberAsync(string groupId, string userId, CancellationToken ct = default)
        {
            try
            {
                var contractData = await socialClient.GetGroupMemberAsync(groupId, userId, ct);
                return contractData == null ? null : new GroupUserData(contractData);
            }
            catch(OperationCanceledException e) when (ct.IsCancellationRequested)
            {
                Log.Debug(e, "Get member for group cancelled [GroupId: {GroupId}]", groupId);
                throw;
            }
            catch(Exception e)
            {
                if (e is BffApiException apiException && (int)apiException.StatusCode == 404)
                {
                    // User is not a member of the group - do not log this.
                }
                else
                {
                    Log.Warn(e, "Unable to get member for group {GroupId} {Cause}", groupId, e.Message);
                }

                return null;
            }
        }

        /// <summary>
        /// This and SearchCommunitiesAsync have no try/catch, so client errors and cancellations
        /// reach the caller unchanged.
        /// </summary>
        public async Task<SearchResult> SearchClubsAsync(SearchQuery searchQuery, CancellationToken ct = default)
        {
            // Copies the query field by field; the three list filters are turned into arrays, and
            // a null filter stays null.
            var response = await socialClient.SearchClubsAsync(new SearchClubsRequestParam
            {
                UserIds                = searchQuery.UserIds,
                Ids                    = searchQuery.Ids,
                Labels                 = searchQuery.Labels,
                AccessLevel            = searchQuery.AccessLevel,
                FocusTypes             = searchQuery.FocusTypes?.ToArray(),
                AvgRidingTimeTypes     = searchQuery.AvgRidingTimeTypes?.ToArray(),
                AvgWattsPerKgTypes     = searchQuery.AvgWattsPerKgTypes?.ToArray(),
                IsRecruiting           = searchQuery.IsRecruiting,
                SearchQuery            = searchQuery.SearchText,
                Offset                 = searchQuery.Offset,
                Limit                  = searchQuery.Limit,
                Sort                   = searchQuery.Sort,
                Order                  = searchQuery.Order,
                Country                = searchQuery.Country
            }, ct);
            // An empty Items list gives an empty result list. When response or Items is null, the
            // ?. chain yields null, the == true test fails, and the second branch also gives null,
            // so contentResult is null and TotalCount is null when response is null.
            List<Sydenor.Backend.ContentProvider.Model.IContentData> contentResult = response?.Items?.IsNullOrEmpty() == true ? new List<Sydenor.Backend.ContentProvider.Model.IContentData>() : response?.Items?.Select(i => i.ToContentData()).ToList();
            var   result   = new SearchResult(contentResult, response?.TotalCount);
            return result;
        }

        public async Task<SearchResult> SearchCommunitiesAsync(SearchQuery searchQuery, CancellationToken ct = default)
        {
            // Arguments are positional and must match the client's parameter order; false is a
            // fixed value, not taken from the query.
            var response = await socialClient.SearchCommunitiesAsync(
                searchQuery.UserIds,
                searchQuery.Ids,
                searchQuery.Labels,
                searchQuery.SearchText,
                searchQuery.Offset,
                searchQuery.Limit,
                searchQuery.Sort,
                searchQuery.Order,
                false,
                ct
            );
            // Same mapping as club search: empty Items gives an empty list, null response or Items
            // gives null.
            List<Sydenor.Backend.ContentProvider.Model.IContentData> contentResult = response?.Items?.IsNullOrEmpty() == true ? new List<Sydenor.Backend.ContentProvider.Model.IContentData>() : response?.Items?.Select(i => i.ToContentData()).ToList();
            var   result   = new SearchResult(contentResult, response?.TotalCount);
            return result;
        }

        /// <summary>
        /// Pages messageboard entries with after/before cursors and a limit, plus an optional
        /// NewerPageOldestAt timestamp and an author filter.
        /// </summary>
        public async Task<GroupMessageboardEntriesData> GetGroupMessageboardEntriesAsync(string groupId, string after = null, string before = null, int? limit = null, DateTime? newerPageOldestAt = null, string authorId = null, CancellationToken ct = default)
        {
            try
            {
                // Cursor fields are copied as given, so null cursors and a null limit are sent as
                // null.
                var messageboardRequest = new MessageboardPageRequestParam()
                {
                    Cursor = new CursorRequestParam()
                    {
                        After          = after,
                        Before         = before,
                        Limit          = limit
                    },

                    NewerPageOldestAt = newerPageOldestAt?.Kind == DateTimeKind.Local ? newerPageOldestAt?.ToUniversalTime() : newerPageOldestAt,
                };

                var contractData = await socialClient.GetGroupMessageboardEntriesAsync(groupId, messageboardRequest, authorId, ct);
                return contractData == null ? null : new GroupMessageboardEntriesData(contractData);
            }
            catch(OperationCanceledException e) when (ct.IsCancellationRequested)
            {
                Log.Debug(e, "Get messageboard for group cancelled [GroupId: {GroupId}]", groupId);
                throw;
            }
            catch(Exception e)
            {
                Log.Warn(e, "Unable to get messageboard for group {GroupId} {Cause}", groupId, e.Message);
                return null;
            }
        }

        /// <summary>
        /// Posts content to the group messageboard and returns the created message, or null on a
        /// failed or empty response.
        /// </summary>
        public async Task<GroupMessageboardItemData> PostGroupMessageboardMessageAsync(string groupId, string content, CancellationToken ct = default)
        {
            try
            {
                var contractData = await socialClient.PostGroupMessageboardMessageAsync(groupId, content, ct);
                return contractData == null ? null : new GroupMessageboardItemData(contractData);
            }
            catch(OperationCanceledException e) when (ct.IsCancellationRequested)
            {
                Log.Debug(e, "Post message to group messageboard cancelled [GroupId: {GroupId}]", groupId);
                throw;
            }
            catch(Exception e)
            {
                Log.Warn(e, "Unable to post message to group messageboard {GroupId} {Cause}", groupId, e.Message);
                return null;
            }
        }

        /// <summary>
        /// The last-read marker is read and written per group; update sets it to messageId and
        /// returns the server's new marker.
        /// </summary>
        public async Task<GroupMessageboardLastReadData> GetGroupMessageboardLastReadAsync(string groupId, CancellationToken ct = default)
        {
            try
            {
                var contractData = await socialClient.GetGroupMessageboardLastReadAsync(groupId, ct);
                return contractData == null ? null : new GroupMessageboardLastReadData(contractData);
            }
            catch(OperationCanceledException e) when (ct.IsCancellationRequested)
            {
                Log.Debug(e, "Get last read message for group messageboard cancelled [GroupId: {GroupId}]", groupId);
                throw;
            }
            catch(Exception e)
            {
                Log.Warn(e, "Unable to get last read message for group messageboard {GroupId} {Cause}", groupId, e.Message);
                return null;
            }
        }

        public async Task<GroupMessageboardLastReadData> UpdateGroupMessageboardLastReadAsync(string groupId, string messageId, CancellationToken ct = default)
        {
            try
            {
                var contractData = await socialClient.UpdateGroupMessageboardLastReadAsync(groupId, messageId, ct);
                return contractData == null ? null : new GroupMessageboardLastReadData(contractData);
            }
            catch(OperationCanceledException e) when (ct.IsCancellationRequested)
            {
                Log.Debug(e, "Update last read message for group messageboard cancelled [GroupId: {GroupId}]", groupId);
                throw;
            }
            catch(Exception e)
            {
                Log.Warn(e, "Unable to update last read message for group messageboard {GroupId} {Cause}", groupId, e.Message);
                return null;
            }
        }

        /// <summary>
        /// Returns a career level only for the current user: a null or empty authorId, or one equal
        /// to the signed-in user's uid. Any other author gets null.
        /// </summary>
        public CareerLevelViewModel GetAvatarCareerLevel(string authorId = null)
        {
            if (string.IsNullOrEmpty(authorId) || IsCurrentUser(authorId))
            {
                // GetCurrentLevel hands back a level index through its out parameter, and that
                // index selects the view model.
                careerManager.GetCurrentLevel(out var currentLevel);
                var levelModel = careerManager.GetLeveViewModelByIndex(currentLevel);
                return levelModel;
            }

            return null;
        }

        /// <summary>
        /// Looks up the author's profile and returns its club name; null for an empty id, a missing
        /// profile or a profile without a club. Lookup errors are not caught here.
        /// </summary>
        public async Task<string> GetAuthorClubNameAsync(string authorId)
        {
            if (string.IsNullOrEmpty(authorId))
                return null;

            var author = await userProfileManager.GetByUidAsync(authorId);
            return author?.Club?.Name;
        }

        /// <summary>
        /// Name, avatar and career level of a feed author; an empty or null authorId means the
        /// current user. An author whose profile cannot be found gives nulls.
        /// </summary>
        public async Task<(string Name, string AvatarUrl, CareerSubLevelData CareerLevel)> GetAuthorDataAsync(string authorId = null)
        {
            // GetUser is read synchronously here to fill in the current user's uid before the
            // profile lookup.
            if (string.IsNullOrEmpty(authorId))
                authorId = userProfileManager.GetUser().FirebaseUid;

            // The profile lookup is not wrapped in try/catch, so its exceptions reach the caller;
            // a null profile gives three nulls.
            var author = await userProfileManager.GetByUidAsync(authorId);
            return (author?.Username, author?.ProfileImageUrl, author?.CareerLevel);
        }

        /// <summary>
        /// Plain case-sensitive string comparison with the signed-in user's uid.
        /// </summary>
        public bool IsCurrentUser(string authorId)
            => userProfileManager.GetUser().FirebaseUid == authorId;

        /// <summary>
        /// Reads a page of the group feed using after/before cursors and an optional limit, all
        /// passed through unchanged.
        /// </summary>
        public async Task<GroupFeedData> GetGroupFeedAsync(string groupId, string after = null, string before = null, int? limit = null, CancellationToken ct = default)
        {
            try
            {
                var contractData = await socialClient.GetGroupFeedAsync(groupId, after, before, limit, ct);
                return contractData == null ? null : new GroupFeedData(contractData);
            }
            catch(OperationCanceledException e) when (ct.IsCancellationRequested)
            {
                Log.Debug(e, "Get feed for group cancelled [GroupId: {GroupId}]", groupId);
                throw;
            }
            catch(Exception e)
            {
                Log.Warn(e, "Unable to get feed for group {GroupId} {Cause}", groupId, e.Message);
                return null;
            }
        }

        /// <summary>
        /// A group with no pinned post answers 404, which returns null silently; other failures are
        /// logged as warnings.
        /// </summary>
        public async Task<GroupFeedItemData> GetGroupFeedPinnedPostAsync(string groupId, CancellationToken ct = default)
        {
            try
            {
                var contractData = await socialClient.GetGroupFeedPinnedPostAsync(groupId, ct);
                return contractData == null ? null : new GroupFeedItemData(contractData);
            }
            catch(OperationCanceledException e) when (ct.IsCancellationRequested)
            {
                Log.Debug(e, "Get pinned feed for group cancelled [GroupId: {GroupId}]", groupId);
                throw;
            }
            catch(Exception e)
            {
                if (e is BffApiException apiException && (int)apiException.StatusCode == 404)
                {
                    // 404 is an expected scenario - do not log this.
                }
                else
                {
                    Log.Warn(e, "Unable to get pinned feed for group {GroupId} {Cause}", groupId, e.Message);
                }

                return null;
            }
        }

        public async Task<GroupFeedItemData> PostGroupFeedPostAsync(string groupId, string text, CancellationToken ct = default)
        {
            try
            {
                var contractData = await socialClient.PostGroupFeedPostAsync(groupId, text, ct);
                return contractData == null ? null : new GroupFeedItemData(contractData);
            }
            catch(OperationCanceledException e) when (ct.IsCancellationRequested)
            {
                Log.Debug(e, "Post to group feed cancelled [GroupId: {GroupId}]", groupId);
                throw;
            }
            catch(Exception e)
            {
                Log.Warn(e, "Unable to post feed to group {GroupId} {Cause}", groupId, e.Message);
                return null;
            }
        }

        /// <summary>
        /// Failures loading comments are logged at Info rather than Warn, unlike the other feed
        /// calls.
        /// </summary>
        public async Task<GroupFeedCommentsData> GetGroupFeedPostCommentsAsync(string groupId, string postId, string after = null, string before = null, int? limit = null, CancellationToken ct = default)
        {
            try
            {
                var contractData = await socialClient.GetGroupFeedPostCommentsAsync(groupId, postId, after, before, limit, ct);
                return contractData == null ? null : new GroupFeedCommentsData(contractData);
            }
            catch(OperationCanceledException e) when (ct.IsCancellationRequested)
            {
                Log.Debug(e, "Get comments for group feed post cancelled [GroupId: {GroupId}, PostId: {PostId}]", groupId, postId);
                throw;
            }
            catch(Exception e)
            {
                Log.Info(e, "Unable to get comments for group feed post {GroupId} {Cause}", groupId, e.Message);
                return null;
            }
        }

        /// <summary>
        /// Returns the created comment, or null on failure or an empty response.
        /// </summary>
        public async Task<GroupFeedCommentItemData> PostGroupFeedPostCommentAsync(string groupId, string postId, string text, CancellationToken ct = default)
        {
            try
            {
                var contractData = await socialClient.PostGroupFeedPostCommentAsync(groupId, postId, text, ct);
                return contractData == null ? null : new GroupFeedCommentItemData(contractData);
            }
            catch(OperationCanceledException e) when (ct.IsCancellationRequested)
            {
                Log.Debug(e, "Post comment to group feed post cancelled [GroupId: {GroupId}, PostId: {PostId}]", groupId, postId);
                throw;
            }
            catch(Exception e)
            {
                Log.Warn(e, "Unable to post feed to group {GroupId} {Cause}", groupId, e.Message);
                return null;
            }
        }

        /// <summary>
        /// Pin and unpin return the updated post as the server sends it back; failures are logged
        /// and return null.
        /// </summary>
        public async Task<GroupFeedItemData> PinToTopPostAsync(string groupId, string postId, CancellationToken ct = default)
        {
            try
            {
                var contractData = await socialClient.PinGroupFeedPostAsync(groupId, postId, ct);
                return contractData == null ? null : new GroupFeedItemData(contractData);
            }
            catch(OperationCanceledException e) when (ct.IsCancellationRequested)
            {
                Log.Debug(e, "Pin post to top cancelled [GroupId: {GroupId}, PostId: {PostId}]", groupId, postId);
                throw;
            }
            catch(Exception e)
            {
                Log.Warn(e, "Unable to pin post to top {GroupId} {Cause}", groupId, e.Message);
                return null;
            }
        }

        public async Task<GroupFeedItemData> UnPinToTopPostAsync(string groupId, string postId, CancellationToken ct = default)
        {
            try
            {
                var contractData = await socialClient.UnpinGroupFeedPostAsync(groupId, postId, ct);
                return contractData == null ? null : new GroupFeedItemData(contractData);
            }
            catch(OperationCanceledException e) when (ct.IsCancellationRequested)
            {
                Log.Debug(e, "Unpin post from top cancelled [GroupId: {GroupId}, PostId: {PostId}]", groupId, postId);
                throw;
            }
            catch(Exception e)
            {
                Log.Warn(e, "Unable to unpin post from top {GroupId} {Cause}", groupId, e.Message);
                return null;
            }
        }

        /// <summary>
        /// Delete calls return nothing; a failure is only logged, so the caller sees the same
        /// completed task as for a success.
        /// </summary>
        public async Task DeletePostAsync(string groupId, string postId, CancellationToken ct = default)
        {
            try
            {
                await socialClient.DeleteGroupFeedPostAsync(groupId, postId, ct);
            }
            catch(OperationCanceledException e) when (ct.IsCancellationRequested)
            {
                Log.Debug(e, "Delete post cancelled [GroupId: {GroupId}, PostId: {PostId}]", groupId, postId);
                throw;
            }
            catch(Exception e)
            {
                Log.Warn(e, "Unable to delete post {GroupId} {Cause}", groupId, e.Message);
            }
        }

        public async Task DeleteCommentAsync(string groupId, string postId, string commentId, CancellationToken ct = default)
        {
            try
            {
                await socialClient.DeleteGroupFeedPostCommentAsync(groupId, postId, commentId, ct);
            }
            catch(OperationCanceledException e) when (ct.IsCancellationRequested)
            {
                Log.Debug(e, "Delete comment cancelled [CommentId: {CommentId}, GroupId: {GroupId}]", commentId, groupId);
                throw;
            }
            catch(Exception e)
            {
                Log.Warn(e, "Unable to delete comment {CommentId} for {GroupId} {Cause}", commentId, groupId, e.Message);
            }
        }
        
        public async Task<CommunityDetailData> GetCommunityDetailAsync(string communityId, CancellationToken ct = default)
        {
            try
            {
                var contractData = await socialClient.GetCommunityDetailAsync(communityId, ct);
                return contractData == null ? null : new CommunityDetailData(contractData);
            }
            catch(OperationCanceledException e) when (ct.IsCancellationRequested)
            {
                Log.Debug(e, "Load community detail data cancelled [CommunityId: {CommunityId}]", communityId);
                throw;
            }
            catch(Exception e)
            {
                Log.Warn(e, "Unable to load community detail data {Cause}", e.Message);
                return null;
            }
        }

        /// <summary>
        /// Shares the group with toUserId; like the delete calls, failure is only logged and not
        /// reported to the caller.
        /// </summary>
        public async Task ShareGroupAsync(string groupId, string toUserId, CancellationToken ct = default)
        {
            try
            {
                await socialClient.ShareGroupAsync(groupId, toUserId, ct);
            }
            catch(OperationCanceledException e) when (ct.IsCancellationRequested)
            {
                Log.Debug(e, "Share group with user cancelled [GroupId: {GroupId}, UserId: {UserId}]", groupId, toUserId);
                throw;
            }
            catch(Exception e)
            {
                Log.Warn(e, "Unable to share group {GroupId} with user {UserId} {Cause}", groupId, toUserId, e.Message);
            }
        }

        /// <summary>
        /// Fetches what the current user may do in the group; null on failure.
        /// </summary>
        public async Task<GroupPermissionsData> GetGroupPermissionsAsync(string groupId, CancellationToken ct = default)
        {
            try
            {
                var contractData = await socialClient.GetGroupPermissionsAsync(groupId, ct);
                return contractData == null ? null : new GroupPermissionsData(contractData);
            }
            catch(OperationCanceledException e) when (ct.IsCancellationRequested)
            {
                Log.Debug(e, "Get permissions for group cancelled [GroupId: {GroupId}]", groupId);
                throw;
            }
            catch(Exception e)
            {
                Log.Warn(e, "Unable to get permissions for group {GroupId} {Cause}", groupId, e.Message);
                return null;
            }
        }

        /// <summary>
        /// Files a report against a subject identified by type and id with a free-text reason;
        /// returns the created report or null.
        /// </summary>
        public async Task<ReportData> CreateReportAsync(ReportSubjectType subjectType, string subjectId, string reason, CancellationToken ct = default)
        {
            try
            {
                var contractData = await socialClient.CreateReportAsync(subjectType, subjectId, reason, ct);
                return contractData == null ? null : new ReportData(contractData);
            }
            catch(OperationCanceledException e) when (ct.IsCancellationRequested)
            {
                Log.Debug(e, "Create report cancelled [SubjectType: {SubjectType}, SubjectId: {SubjectId}]", subjectType, subjectId);
                throw;
            }
            catch(Exception e)
            {
                Log.Warn(e, "Unable to create report for {SubjectType} with id {SubjectId} {Cause}", subjectType, subjectId, e.Message);
                return null;
            }
        }

        public async Task DeleteGroupMessageboardMessageAsync(string groupId, string messageId, CancellationToken ct = default)
        {
            try
            {
                await socialClient.DeleteGroupMessageboardMessageAsync(groupId, messageId, ct);
            }
            catch(OperationCanceledException e) when (ct.IsCancellationRequested)
            {
                Log.Debug(e, "Delete message cancelled [MessageId: {MessageId}, GroupId: {GroupId}]", messageId, groupId);
                throw;
            }
            catch(Exception e)
            {
                Log.Warn(e, "Unable to delete message {MessageId} for {GroupId} {Cause}", messageId, groupId, e.Message);
            }
        }

        /// <summary>
        /// Reports success as a bool: true once the call returns, false after a logged non-cancel
        /// failure.
        /// </summary>
        public async Task<bool> SetClubRecruitingAsync(string clubId, bool isRecruiting, CancellationToken ct = default)
        {
            try
            {
                await socialClient.SetClubRecruitingAsync(clubId, isRecruiting, ct);
                return true;
            }
            catch(OperationCanceledException e) when (ct.IsCancellationRequested)
            {
                Log.Debug(e, "Set recruiting status for club cancelled [ClubId: {ClubId}]", clubId);
                throw;
            }
            catch(Exception e)
            {
                Log.Warn(e, "Unable to set recruiting status for club {ClubId} {Cause}", clubId, e.Message);
                return false;
            }
        }

        /// <summary>
        /// Builds, but does not throw, the SocialException; callers throw the returned object. The
        /// operation string labels which action failed.
        /// </summary>
        private Sydenor.Backend.Social.Club.SocialException GenerateSocialException(BffApiErrorException bffEx, string operation)
        {
            return Sydenor.Backend.Social.Club.SocialException.FromBffException(bffEx, operation);
        }

        /// <summary>
        /// Last club id reported through UserClubLoaded; starts null, so a first load that finds no
        /// club raises no event.
        /// </summary>
        private string userClubId;
        /// <summary>
        /// Central point for club changes from get, join and leave. Nothing happens when the id
        /// matches the cached one. Example: null then "A" fires; "A" again does nothing; leaving
        /// reports null and fires again.
        /// </summary>
        private void UserClubLoaded(string clubId)
        {
            if (userClubId != clubId)
            {
                // The cache is updated before listeners run, so a listener that triggers another
                // load with the same id does not fire the event twice.
                userClubId = clubId;
                OnUserClubLoaded?.Invoke(clubId);
                // Profile refresh is started without being awaited, so the caller returns before
                // it finishes.
                UpdateUserClub(clubId).AsyncCall();
            }
        }

        private async Task UpdateUserClub(string clubId)
        {
            // Compares the cached profile's club with the new id and does nothing further when
            // they already agree.
            var user = await userProfileManager.GetUserAsync();
            if (user.Club?.Id != clubId)
            {
                await Task.Delay(TimeSpan.FromSeconds(2)); // The delay is required - don't remove!
                // The overload with true is called once after the delay; if the reloaded profile
                // still shows another club, the log records that value and nothing else happens.
                user = await userProfileManager.GetUserAsync(true);
                Log.Info("Club updated to {ClubId} for logged user", user.Club?.Id ?? "none");
            }
        }

        #region IDispose support

        public void Dispose()
        {
            // Goes through the property, so the controller is built here if nothing created it
            // before.
            ClubChatController?.Dispose();
        }

        #endregion
    }
}
