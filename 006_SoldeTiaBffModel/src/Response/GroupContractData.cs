namespace SoldeTia.Bff.Model.Response
{
    using System;
    using System.Collections.Generic;
    using SoldeTia.Bff.Model.Content.Response.Common;

    /// <summary>
    /// Fields shared by clubs; ClubDetailContractData adds the current user's membership.
    /// </summary>
    [Serializable]
    public class ClubContractData
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Tag { get; set; }

        public string Description { get; set; }

        public string LogoUrl { get; set; }

        public int MembersCount { get; set; }

        public GroupRestrictionType RestrictionType { get; set; }

        public GroupApprovalStatus ApprovalStatus { get; set; }
    }

    /// <summary>
    /// Fields shared by communities; CommunityDetailContractData adds the current user's
    /// membership.
    /// </summary>
    [Serializable]
    public class CommunityContractData
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Tag { get; set; }

        public string LogoUrl { get; set; }

        public string CoverImageUrl { get; set; }

        public string[] Labels { get; set; }

        public GroupAccessLevel FeedAccessLevel { get; set; }

        public GroupApprovalStatus ApprovalStatus { get; set; }

        public DateTime CreatedAt { get; set; }

        public DateTime UpdatedAt { get; set; }

        public int MembersCount { get; set; }
    }

    /// <summary>
    /// A member of a group (club or community) and their role in it.
    /// </summary>
    [Serializable]
    public class GroupUserContractData
    {
        public PublicUserContractData User { get; set; }

        public GroupUserRole UserRole { get; set; }

        public DateTime JoinedAt { get; set; }
    }

    /// <summary>
    /// A request to join a group, or an invitation into it (see Type).
    /// </summary>
    [Serializable]
    public class GroupJoinRequestContractData
    {
        public string Id { get; set; }

        public string GroupId { get; set; }

        public PublicUserContractData User { get; set; }

        public GroupJoinRequestStatus Status { get; set; }

        public GroupJoinRequestType Type { get; set; }

        public string InvitedBy { get; set; }

        public DateTime CreatedAt { get; set; }

        /// <summary>
        /// Null while the request is still open.
        /// </summary>
        public DateTime? ResolvedAt { get; set; }
    }

    /// <summary>
    /// What the current user may do in a group; each entry says whether it is allowed and, if
    /// not, why.
    /// </summary>
    [Serializable]
    public class GroupPermissionsContractData
    {
        public GroupPermissionContractData CanJoin { get; set; }

        public GroupPermissionContractData CanLeave { get; set; }

        public GroupPermissionContractData CanPost { get; set; }

        public GroupPermissionContractData CanComment { get; set; }

        public GroupPermissionContractData CanDeletePost { get; set; }

        public GroupPermissionContractData CanDeleteOwnPost { get; set; }

        public GroupPermissionContractData CanManageMembers { get; set; }

        public GroupPermissionContractData CanUpdateGroup { get; set; }

        public GroupPermissionContractData CanTransferOwnership { get; set; }

        public GroupPermissionContractData CanManageBlacklist { get; set; }

        public GroupPermissionContractData CanPinPost { get; set; }

        public GroupPermissionContractData CanDeleteGroup { get; set; }
    }

    [Serializable]
    public class GroupPermissionContractData
    {
        public bool Allowed { get; set; }

        public string Reason { get; set; }
    }

    /// <summary>
    /// Paging tokens of a feed, a comment list or a message board, passed back as sent.
    /// </summary>
    [Serializable]
    public class GroupFeedCursorsContractData
    {
        public string Next { get; set; }

        public string Previous { get; set; }
    }

    [Serializable]
    public class GroupFeedContractData
    {
        public List<GroupFeedItemContractData> Data { get; set; }

        public GroupFeedCursorsContractData Cursors { get; set; }
    }

    /// <summary>
    /// A post of a group feed, with the count and the latest of its comments.
    /// </summary>
    [Serializable]
    public class GroupFeedItemContractData
    {
        public string Id { get; set; }

        public string GroupId { get; set; }

        public PublicUserContractData Author { get; set; }

        public string Content { get; set; }

        public string ParentId { get; set; }

        public bool IsPinned { get; set; }

        public DateTime CreatedAt { get; set; }

        public DateTime UpdatedAt { get; set; }

        public int CommentsCount { get; set; }

        public List<LinkContentPreviewContractData> ContentPreviews { get; set; }

        public List<GroupFeedCommentItemContractData> RecentComments { get; set; }
    }

    [Serializable]
    public class GroupFeedCommentsContractData
    {
        public List<GroupFeedCommentItemContractData> Data { get; set; }

        /// <summary>
        /// All comments of the post, which may be more than Data holds.
        /// </summary>
        public int Total { get; set; }

        public GroupFeedCursorsContractData Cursors { get; set; }
    }

    [Serializable]
    public class GroupFeedCommentItemContractData
    {
        public string Id { get; set; }

        /// <summary>
        /// Id of the post commented on.
        /// </summary>
        public string ParentId { get; set; }

        public PublicUserContractData Author { get; set; }

        public string Content { get; set; }

        public DateTime CreatedAt { get; set; }

        public DateTime UpdatedAt { get; set; }

        public List<LinkContentPreviewContractData> ContentPreviews { get; set; }
    }

    [Serializable]
    public class GroupMessageboardContractData
    {
        public List<GroupMessageboardItemContractData> Data { get; set; }

        public GroupFeedCursorsContractData Cursors { get; set; }
    }

    /// <summary>
    /// A message of a group's message board.
    /// </summary>
    [Serializable]
    public class GroupMessageboardItemContractData
    {
        public string Id { get; set; }

        public string GroupId { get; set; }

        public PublicUserContractData Author { get; set; }

        public string Content { get; set; }

        public DateTime CreatedAt { get; set; }

        public List<LinkContentPreviewContractData> ContentPreviews { get; set; }
    }

    /// <summary>
    /// Message board entries: user messages mixed with system messages.
    /// </summary>
    [Serializable]
    public class GroupMessageboardEntriesContractData
    {
        public List<GroupMessageboardEntryContractData> Items { get; set; }

        public GroupFeedCursorsContractData Cursors { get; set; }
    }

    /// <summary>
    /// Type tells which of UserMessage and SystemMessage is set.
    /// </summary>
    [Serializable]
    public class GroupMessageboardEntryContractData
    {
        public string Id { get; set; }

        public GroupMessageboardEntryType Type { get; set; }

        public DateTime CreatedAt { get; set; }

        public GroupMessageboardItemContractData UserMessage { get; set; }

        public GroupSystemMessageContractData SystemMessage { get; set; }
    }

    /// <summary>
    /// A message the system posts on a group's message board (e.g. a challenge started).
    /// </summary>
    [Serializable]
    public class GroupSystemMessageContractData
    {
        public string Id { get; set; }

        public string GroupId { get; set; }

        public GroupSystemMessageVariant Variant { get; set; }

        public string Text { get; set; }

        public DateTime CreatedAt { get; set; }

        public List<LinkContentPreviewContractData> ContentPreviews { get; set; }
    }

    [Serializable]
    public class GroupMessageboardLastReadContractData
    {
        /// <summary>
        /// The last message the user has read.
        /// </summary>
        public string Cursor { get; set; }

        public long UnreadCount { get; set; }
    }

    /// <summary>
    /// A moderation report about a post, a comment, a message or a group.
    /// </summary>
    [Serializable]
    public class ReportContractData
    {
        public string Id { get; set; }

        public ReportSubjectType SubjectType { get; set; }

        public string SubjectId { get; set; }

        public string ReportedBy { get; set; }

        public string ReportedBySystem { get; set; }

        public string Reason { get; set; }

        public ReportStatus Status { get; set; }

        public string AiAppropriateness { get; set; }

        public string AiReason { get; set; }

        public string AiModel { get; set; }

        public string ResolvedByAdmin { get; set; }

        public string ResolvedBySystem { get; set; }

        /// <summary>
        /// The reported content as it was when the report was made.
        /// </summary>
        public string SubjectSnapshot { get; set; }

        public DateTime? ResolvedAt { get; set; }

        public DateTime CreatedAt { get; set; }

        public DateTime? UpdatedAt { get; set; }
    }
}
