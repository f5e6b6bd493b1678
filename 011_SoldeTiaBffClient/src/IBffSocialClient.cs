/*
 * Covers clubs, communities and the groups behind them: reading and searching them, joining and
 * leaving, join requests and invitations, members, a feed with posts and comments, a messageboard
 * with read markers, sharing, permissions and reports. Clubs and communities have their own detail
 * calls, while most group-level calls take a string groupId. Each search comes as two overloads,
 * one taking a parameter object and an obsolete one taking loose filter values. Lists page by
 * offset and limit; feed and comments page by after/before cursors with a limit. Every call takes
 * an optional cancellation token.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Attributes;
using SoldeTia.Bff.Model.Requests;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Client
{
	public interface IBffSocialClient
	{
		/// <summary>
		/// Takes no id, unlike GetClubDetailAsync, so the caller does not choose which club comes
		/// back.
		/// </summary>
		public Task<ClubDetailContractData> GetUserClubAsync(CancellationToken ct = default);

		/// <summary>
		/// Returns a list where GetUserClubAsync returns a single club.
		/// </summary>
		public Task<List<CommunityDetailContractData>> GetUserCommunitiesAsync(CancellationToken ct = default);

		/// <summary>
		/// All filters travel in one SearchClubsRequestParam; the result is the same search wrapper
		/// type the community search returns.
		/// </summary>
		public Task<SearchWrapperContractData> SearchClubsAsync(
			SearchClubsRequestParam requestParam,
			CancellationToken ct = default);
		
		/// <summary>
		/// Marked Obsolete, so callers get a compiler warning; it takes the filters as loose
		/// values, with accessLevel nullable and excludeUserGroups required.
		/// </summary>
		[System.Obsolete("Can be removed once the new method get updated in the soldetia project"),
		 LastVersionUsed("4.7", Note = "Can be removed once the new method get updated in the soldetia project")]
		public Task<SearchWrapperContractData> SearchClubsAsync(
			string userIds,
			string ids,
			string labels,
			GroupAccessLevel? accessLevel,
			string searchQuery,
			int? offset,
			int? limit,
			string sort,
			string order,
			bool excludeUserGroups,
			CancellationToken ct = default);

		/// <summary>
		/// Same shape as club search, but the filters come in a SearchCommunitiesRequestParam.
		/// </summary>
		public Task<SearchWrapperContractData> SearchCommunitiesAsync(
			SearchCommunitiesRequestParam requestParam,
			CancellationToken ct = default);
		
		/// <summary>
		/// Obsolete loose-value overload; unlike the club variant it has no accessLevel filter.
		/// </summary>
		[System.Obsolete("Can be removed once the new method get updated in the soldetia project"),
		 LastVersionUsed("4.7", Note = "Can be removed once the new method get updated in the soldetia project")]
		public Task<SearchWrapperContractData> SearchCommunitiesAsync(
			string userIds,
			string ids,
			string labels,
			string searchQuery,
			int? offset,
			int? limit,
			string sort,
			string order,
			bool excludeUserGroups,
			CancellationToken ct = default);

		/// <summary>
		/// Looks up any club by its id, not just the one GetUserClubAsync returns.
		/// </summary>
		public Task<ClubDetailContractData> GetClubDetailAsync(string clubId, CancellationToken ct = default);

		/// <summary>
		/// Returns club detail instead of an empty result, so the joined club can be shown from the
		/// response.
		/// </summary>
		public Task<ClubDetailContractData> JoinClubAsync(string clubId, CancellationToken ct = default);

		/// <summary>
		/// Community counterpart of GetClubDetailAsync, keyed by communityId.
		/// </summary>
		public Task<CommunityDetailContractData> GetCommunityDetailAsync(string communityId, CancellationToken ct = default);

		/// <summary>
		/// Like JoinClubAsync, joining returns the community detail.
		/// </summary>
		public Task<CommunityDetailContractData> JoinCommunityAsync(string communityId, CancellationToken ct = default);

		/// <summary>
		/// One leave call keyed by groupId; there is no separate club or community variant.
		/// </summary>
		public Task LeaveGroupAsync(string groupId, CancellationToken ct = default);

		/// <summary>
		/// Sets the recruiting flag to the given value; no result is returned.
		/// </summary>
		public Task SetClubRecruitingAsync(string clubId, bool isRecruiting, CancellationToken ct = default);

		// Group join request handling

		public Task<GroupJoinRequestContractData> JoinGroupRequestAsync(string groupId, CancellationToken ct = default);

		/// <summary>
		/// status and type are nullable filters, offset and limit nullable paging values for one
		/// group's requests.
		/// </summary>
		public Task<List<GroupJoinRequestContractData>> GetGroupJoinRequestsAsync(
			string groupId,
			GroupJoinRequestStatus? status,
			GroupJoinRequestType? type,
			int? offset,
			int? limit,
			CancellationToken ct = default);

		/// <summary>
		/// Approve, decline and cancel each name one request by groupId and requestId and return
		/// its GroupJoinRequestContractData.
		/// </summary>
		public Task<GroupJoinRequestContractData> ApproveGroupJoinRequestAsync(string groupId, string requestId, CancellationToken ct = default);

		public Task<GroupJoinRequestContractData> DeclineGroupJoinRequestAsync(string groupId, string requestId, CancellationToken ct = default);

		public Task<GroupJoinRequestContractData> CancelGroupJoinRequestAsync(string groupId, string requestId, CancellationToken ct = default);

		/// <summary>
		/// Invitations reuse the join request contract: inviting takes a userId, while accepting or
		/// declining later takes a requestId.
		/// </summary>
		public Task<GroupJoinRequestContractData> InviteGroupMemberAsync(string groupId, string userId, CancellationToken ct = default);

		public Task<GroupJoinRequestContractData> AcceptGroupInvitationAsync(string groupId, string requestId, CancellationToken ct = default);

		public Task<GroupJoinRequestContractData> DeclineGroupInvitationAsync(string groupId, string requestId, CancellationToken ct = default);

		/// <summary>
		/// Same filters as GetGroupJoinRequestsAsync but without a groupId, so it is not limited to
		/// one group.
		/// </summary>
		public Task<List<GroupJoinRequestContractData>> GetUserJoinRequestsAsync(
			GroupJoinRequestStatus? status,
			GroupJoinRequestType? type,
			int? offset,
			int? limit,
			CancellationToken ct = default);

		// Group members

		public Task<GroupUserContractData> GetGroupMemberAsync(string groupId, string userId, CancellationToken ct = default);

		/// <summary>
		/// All filters default to null; limit comes before offset here, the reverse of
		/// GetGroupJoinRequestsAsync, so positional arguments must follow this order.
		/// </summary>
		public Task<List<GroupUserContractData>> GetGroupMembersAsync(
			string groupId,
			int? limit = null,
			int? offset = null,
			GroupUserRole? role = null,
			string sort = null,
			string order = null,
			CancellationToken ct = default);

		// Group feed (timeline)

		public Task<GroupFeedContractData> GetGroupFeedAsync(string groupId, string after = null, string before = null, int? limit = null, CancellationToken ct = default);

		/// <summary>
		/// Fetches one post by postId inside the given group.
		/// </summary>
		public Task<GroupFeedItemContractData> GetGroupFeedPostAsync(string groupId, string postId, CancellationToken ct = default);

		/// <summary>
		/// Needs no postId, and returns a single feed item rather than a list.
		/// </summary>
		public Task<GroupFeedItemContractData> GetGroupFeedPinnedPostAsync(string groupId, CancellationToken ct = default);

		/// <summary>
		/// Posts plain string content and returns the created feed item.
		/// </summary>
		public Task<GroupFeedItemContractData> PostGroupFeedPostAsync(string groupId, string content, CancellationToken ct = default);

		/// <summary>
		/// Pinning and unpinning both return the affected feed item.
		/// </summary>
		public Task<GroupFeedItemContractData> PinGroupFeedPostAsync(string groupId, string postId, CancellationToken ct = default);

		public Task<GroupFeedItemContractData> UnpinGroupFeedPostAsync(string groupId, string postId, CancellationToken ct = default);

		/// <summary>
		/// Deletes a post and returns no result.
		/// </summary>
		public Task DeleteGroupFeedPostAsync(string groupId, string postId, CancellationToken ct = default);

		/// <summary>
		/// Pages one post's comments with optional after/before cursors and a limit, as
		/// GetGroupFeedAsync does for posts.
		/// </summary>
		public Task<GroupFeedCommentsContractData> GetGroupFeedPostCommentsAsync(
			string groupId,
			string postId,
			string after = null,
			string before = null,
			int? limit = null,
			CancellationToken ct = default);

		/// <summary>
		/// Returns the new comment item built from the given content.
		/// </summary>
		public Task<GroupFeedCommentItemContractData> PostGroupFeedPostCommentAsync(string groupId, string postId, string content, CancellationToken ct = default);

		/// <summary>
		/// A comment is named by all three ids: group, post and comment.
		/// </summary>
		public Task DeleteGroupFeedPostCommentAsync(string groupId, string postId, string commentId, CancellationToken ct = default);

		// Group messageboard

		[System.Obsolete("User messages only. Replaced by GetGroupMessageboardEntriesAsync."),
		 LastVersionUsed("4.7", Note = "User messages only. Replaced by GetGroupMessageboardEntriesAsync.")]
		public Task<GroupMessageboardContractData> GetGroupMessageboardAsync(string groupId, string after = null, string before = null, int? limit = null, string authorId = null, CancellationToken ct = default);

		/// <summary>
		/// Replaces the obsolete GetGroupMessageboardAsync; paging moves into a
		/// MessageboardPageRequestParam, and authorId stays an optional filter.
		/// </summary>
		public Task<GroupMessageboardEntriesContractData> GetGroupMessageboardEntriesAsync(
			string groupId,
			MessageboardPageRequestParam page = null,
			string authorId = null,
			CancellationToken ct = default);

		/// <summary>
		/// Posts string content and returns the new messageboard item.
		/// </summary>
		public Task<GroupMessageboardItemContractData> PostGroupMessageboardMessageAsync(string groupId, string content, CancellationToken ct = default);

		/// <summary>
		/// Reads the group's last-read marker for the messageboard.
		/// </summary>
		public Task<GroupMessageboardLastReadContractData> GetGroupMessageboardLastReadAsync(string groupId, CancellationToken ct = default);

		/// <summary>
		/// Moves the last-read marker to messageId and returns the marker contract.
		/// </summary>
		public Task<GroupMessageboardLastReadContractData> UpdateGroupMessageboardLastReadAsync(string groupId, string messageId, CancellationToken ct = default);

		/// <summary>
		/// Shares the group with one user given by toUserId; nothing is returned.
		/// </summary>
		public Task ShareGroupAsync(string groupId, string toUserId, CancellationToken ct = default);

		/// <summary>
		/// Fetches the group's permissions as one contract object.
		/// </summary>
		public Task<GroupPermissionsContractData> GetGroupPermissionsAsync(string groupId, CancellationToken ct = default);

		// Report

		public Task<ReportContractData> CreateReportAsync(ReportSubjectType subjectType, string subjectId, string reason, CancellationToken ct = default);

		/// <summary>
		/// Deletes the given message.
		/// </summary>
		public Task DeleteGroupMessageboardMessageAsync(string groupId, string messageId, CancellationToken ct = default);
	}
}
