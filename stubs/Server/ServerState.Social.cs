// Stand-in for the app's servers: clubs and communities (social.json), both groups of riders. A
// rider is in one club at most and in any number of communities. A group has its members (owner,
// admins, members), its feed (posts with comments, one of them may be pinned), its message board
// (the club chat: the members' messages and the group's own notes, such as a member who joined),
// the join requests and invitations, and each member's last read message. An open club is joined
// at once; an approval-only club takes a join request that its owner or an admin approves; an
// invitational one takes an invitation. What a member posts reaches the group's /main connections,
// and a new message board entry the club's members; a request, its answer, an invitation and a
// shared group notify the rider concerned, and the group's page reloads for a rider who joins,
// leaves or asks.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using SoldeTia.Bff.Model.Content;
using SoldeTia.Bff.Model.Content.Response.Social;
using SoldeTia.Bff.Model.Response;

namespace BackendStandIn
{
    public sealed partial class ServerState
    {
        public List<SocialGroup> Groups { get; private set; }

        private readonly List<ReportContractData> reports = new List<ReportContractData>();

        private void SeedSocial()
        {
            var seed = Seed<SocialCatalog>("social.json");
            foreach (var club in seed.Clubs)
                club.IsClub = true;
            Groups = seed.Clubs.Concat(seed.Communities).ToList();
            var now = DateTime.UtcNow;
            foreach (var group in Groups)
            {
                group.CreatedAt = now.AddDays(-group.CreatedDaysAgo);
                foreach (var member in group.Members)
                    member.JoinedAt = now.AddDays(-member.JoinedDaysAgo);
                foreach (var post in group.Feed.Concat(group.Messageboard).Concat(group.Feed.SelectMany(p => p.Comments)))
                    post.CreatedAt = now.AddHours(-post.HoursAgo);
                if (group.IsClub)
                    foreach (var member in group.Members)
                        AccountByUid(member.Uid).Profile.Club = CurrentClub(group);
            }
        }

        public SocialGroup Group(string id)
        {
            lock (Gate)
                return Groups.FirstOrDefault(g => g.Id == id);
        }

        /// <summary>
        /// The rider's club; null when the rider is in none.
        /// </summary>
        public SocialGroup ClubOf(Account rider)
        {
            lock (Gate)
                return Groups.FirstOrDefault(g => g.IsClub && g.Member(rider.Uid) != null);
        }

        private static UserCurrentClubContractData CurrentClub(SocialGroup club) =>
            new UserCurrentClubContractData { Id = club.Id, Name = club.Name, Tag = club.Tag, LogoUrl = club.LogoUrl };

        public ClubDetailContractData ClubDetail(SocialGroup club, Account rider)
        {
            lock (Gate)
                return new ClubDetailContractData
                {
                    Id = club.Id, Name = club.Name, Tag = club.Tag, Description = club.Description, LogoUrl = club.LogoUrl,
                    MembersCount = club.Members.Count, RestrictionType = club.RestrictionType, ApprovalStatus = GroupApprovalStatus.Approved,
                    ClubUserData = club.Member(rider.Uid) is { } member ? GroupUser(member) : null,
                    ClubUserJoinRequest = club.Requests.FirstOrDefault(r => r.User.FirebaseUid == rider.Uid && r.Status == GroupJoinRequestStatus.Pending),
                    ClubPoints = club.ClubPoints
                };
        }

        public CommunityDetailContractData CommunityDetail(SocialGroup community, Account rider)
        {
            lock (Gate)
                return new CommunityDetailContractData
                {
                    Id = community.Id, Name = community.Name, Description = community.Description, Tag = community.Tag, LogoUrl = community.LogoUrl,
                    CoverImageUrl = community.CoverImageUrl, Labels = community.Labels, FeedAccessLevel = community.FeedAccessLevel,
                    ApprovalStatus = GroupApprovalStatus.Approved, CreatedAt = community.CreatedAt, UpdatedAt = community.CreatedAt,
                    MembersCount = community.Members.Count,
                    CommunityUserData = community.Member(rider.Uid) is { } member ? GroupUser(member) : null
                };
        }

        public List<CommunityDetailContractData> CommunitiesOf(Account rider)
        {
            lock (Gate)
                return Groups.Where(g => !g.IsClub && g.Member(rider.Uid) != null).Select(g => CommunityDetail(g, rider)).ToList();
        }

        public GroupUserContractData GroupUser(GroupMember member) =>
            new GroupUserContractData { User = PublicProfile(AccountByUid(member.Uid)), UserRole = member.Role, JoinedAt = member.JoinedAt };

        /// <summary>
        /// The groups whose name or tag holds the text, of the given ids or members, in a country
        /// or recruiting, leaving out the rider's own when asked; with their number.
        /// </summary>
        public (List<SocialGroup> Groups, int Total) SearchGroups(Account rider, bool clubs, GroupSearch search)
        {
            string[] List(string value) => value?.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            var ids = List(search.Ids);
            var members = List(search.UserIds);
            lock (Gate)
            {
                var found = Groups.Where(g => g.IsClub == clubs
                    && (string.IsNullOrWhiteSpace(search.SearchQuery) || g.Name.Contains(search.SearchQuery.Trim(), StringComparison.OrdinalIgnoreCase)
                        || (g.Tag ?? "").Contains(search.SearchQuery.Trim(), StringComparison.OrdinalIgnoreCase))
                    && (ids == null || ids.Contains(g.Id))
                    && (members == null || g.Members.Any(m => members.Contains(m.Uid)))
                    && (string.IsNullOrEmpty(search.Country) || string.Equals(g.Country, search.Country, StringComparison.OrdinalIgnoreCase))
                    && (search.IsRecruiting != true || g.IsRecruiting)
                    && (search.ExcludeUserGroups != true || g.Member(rider.Uid) == null))
                    .OrderByDescending(g => g.Members.Count).ThenBy(g => g.Name).ToList();
                return (found.Skip(search.Offset ?? 0).Take(search.Limit ?? 20).ToList(), found.Count);
            }
        }

        /// <summary>
        /// What the rider may do in the group, each with the reason when not.
        /// </summary>
        public GroupPermissionsContractData Permissions(SocialGroup group, Account rider)
        {
            lock (Gate)
            {
                var role = group.Member(rider.Uid)?.Role ?? GroupUserRole.None;
                var manager = role is GroupUserRole.Owner or GroupUserRole.Admin;
                GroupPermissionContractData Rule(bool allowed, string reason) => new GroupPermissionContractData { Allowed = allowed, Reason = allowed ? null : reason };
                var member = Rule(role != GroupUserRole.None, "NOT_MEMBER");
                var managing = Rule(manager, role == GroupUserRole.None ? "NOT_MEMBER" : "INSUFFICIENT_ROLE");
                var owning = Rule(role == GroupUserRole.Owner, "NOT_OWNER");
                var joinRefusal = JoinRefusal(group, rider);
                return new GroupPermissionsContractData
                {
                    // The permissions name a rider of another club as the app's permissions read it.
                    CanJoin = Rule(joinRefusal == null, joinRefusal == "ALREADY_MEMBER_OF_ANOTHER_GROUP" ? "ALREADY_IN_CLUB" : joinRefusal),
                    CanLeave = Rule(role != GroupUserRole.None && (role != GroupUserRole.Owner || group.Members.Count == 1),
                        role == GroupUserRole.None ? "NOT_MEMBER" : "OWNER_MUST_TRANSFER"),
                    CanPost = member, CanComment = member, CanDeleteOwnPost = member,
                    CanDeletePost = managing, CanManageMembers = managing, CanManageBlacklist = managing, CanPinPost = managing,
                    CanUpdateGroup = owning, CanTransferOwnership = owning, CanDeleteGroup = owning
                };
            }
        }

        /// <summary>
        /// Why the rider cannot join the group (as the app's error codes name it; a rider in another
        /// club is offered to leave it and join); null when the rider can.
        /// </summary>
        private string JoinRefusal(SocialGroup group, Account rider) =>
            group.Member(rider.Uid) != null ? "ALREADY_MEMBER"
            : group.IsClub && ClubOf(rider) != null ? "ALREADY_MEMBER_OF_ANOTHER_GROUP"
            : null;

        /// <summary>
        /// The rider joins the group: an open club or a community at once, an invitational club
        /// only with an invitation. Null, or the error code when the rider cannot.
        /// </summary>
        public string Join(SocialGroup group, Account rider)
        {
            lock (Gate)
            {
                var refusal = JoinRefusal(group, rider);
                var invitation = group.Requests.FirstOrDefault(r => r.User.FirebaseUid == rider.Uid && r.Type == GroupJoinRequestType.Invitation && r.Status == GroupJoinRequestStatus.Pending);
                if (refusal == null && group.IsClub && group.RestrictionType != GroupRestrictionType.None && invitation == null)
                    refusal = group.RestrictionType == GroupRestrictionType.Invitational ? "INVITE_REQUIRED" : "PENDING_REQUEST";
                if (refusal != null)
                    return refusal;
                if (invitation != null)
                    (invitation.Status, invitation.ResolvedAt) = (GroupJoinRequestStatus.Approved, DateTime.UtcNow);
                AddMember(group, rider);
                PushGroupPage(group, rider);
                return null;
            }
        }

        private void AddMember(SocialGroup group, Account rider)
        {
            group.Members.Add(new GroupMember { Uid = rider.Uid, Role = GroupUserRole.Member, JoinedAt = DateTime.UtcNow });
            if (group.IsClub)
                rider.Profile.Club = CurrentClub(group);
            foreach (var request in group.Requests.Where(r => r.User.FirebaseUid == rider.Uid && r.Status == GroupJoinRequestStatus.Pending))
                (request.Status, request.ResolvedAt) = (GroupJoinRequestStatus.Cancelled, DateTime.UtcNow);
            AddSystemMessage(group, $"{rider.Profile.UserName} joined the {(group.IsClub ? "club" : "community")}.", GroupSystemMessageVariant.Success);
        }

        private void AddSystemMessage(SocialGroup group, string text, GroupSystemMessageVariant variant)
        {
            var entry = new GroupPost { Id = "message-" + Guid.NewGuid().ToString("N"), Content = text, Variant = variant, CreatedAt = DateTime.UtcNow };
            group.Messageboard.Insert(0, entry);
            PushMessagingPlatformUpdated(group.Id, "CLUB_MESSAGEBOARD", "POST_CREATED", entry.Id, null);
            PushNewMessageboardEntry(group);
        }

        /// <summary>
        /// Tells a club's members of a new entry on its message board, by the club's id: the app's
        /// club chat loads the new messages and its unread count.
        /// </summary>
        private void PushNewMessageboardEntry(SocialGroup group)
        {
            if (group.IsClub)
                foreach (var member in group.Members)
                    PushEntityUpdate(member.Uid, "club-messageboard-new-notification", group.Id);
        }

        /// <summary>
        /// The rider leaves the group; the error code when the rider is not in it, or owns it with
        /// other members.
        /// </summary>
        public string Leave(SocialGroup group, Account rider)
        {
            lock (Gate)
            {
                var member = group.Member(rider.Uid);
                if (member == null)
                    return "NOT_MEMBER";
                if (member.Role == GroupUserRole.Owner && group.Members.Count > 1)
                    return "OWNER_MUST_TRANSFER";
                group.Members.Remove(member);
                if (group.IsClub)
                    rider.Profile.Club = null;
                AddSystemMessage(group, $"{rider.Profile.UserName} left the {(group.IsClub ? "club" : "community")}.", GroupSystemMessageVariant.Default);
                PushGroupPage(group, rider);
                return null;
            }
        }

        /// <summary>
        /// The rider asks to join an approval-only group; its owner and admins are notified. The
        /// error code when the rider cannot join or asked already.
        /// </summary>
        public (GroupJoinRequestContractData Request, string Refusal) RequestToJoin(SocialGroup group, Account rider)
        {
            GroupJoinRequestContractData request;
            List<Account> managers;
            lock (Gate)
            {
                var refusal = JoinRefusal(group, rider)
                    ?? (group.Requests.Any(r => r.User.FirebaseUid == rider.Uid && r.Status == GroupJoinRequestStatus.Pending) ? "PENDING_REQUEST_EXISTS" : null);
                if (refusal != null)
                    return (null, refusal);
                request = new GroupJoinRequestContractData
                {
                    Id = "join-request-" + Guid.NewGuid().ToString("N"), GroupId = group.Id, User = PublicProfile(rider),
                    Status = GroupJoinRequestStatus.Pending, Type = GroupJoinRequestType.JoinRequest, CreatedAt = DateTime.UtcNow
                };
                group.Requests.Add(request);
                PushGroupPage(group, rider);
                managers = group.Members.Where(m => m.Role is GroupUserRole.Owner or GroupUserRole.Admin).Select(m => AccountByUid(m.Uid)).ToList();
            }
            foreach (var manager in managers)
                Notify(manager, group.Id, $"{rider.Profile.UserName} asks to join {group.Name}.", rider.Profile.ProfileImageUrl, null,
                    ("Show", ShowGroupLink(group)));
            return (request, null);
        }

        /// <summary>
        /// A member invites a rider to the group; the rider is notified.
        /// </summary>
        public (GroupJoinRequestContractData Request, string Refusal) Invite(SocialGroup group, Account rider, Account invited)
        {
            GroupJoinRequestContractData request;
            lock (Gate)
            {
                var refusal = group.Member(rider.Uid) == null ? "NOT_MEMBER" : group.Member(invited.Uid) != null ? "ALREADY_MEMBER"
                    : group.Requests.Any(r => r.User.FirebaseUid == invited.Uid && r.Status == GroupJoinRequestStatus.Pending) ? "PENDING_REQUEST_EXISTS" : null;
                if (refusal != null)
                    return (null, refusal);
                request = new GroupJoinRequestContractData
                {
                    Id = "invitation-" + Guid.NewGuid().ToString("N"), GroupId = group.Id, User = PublicProfile(invited), InvitedBy = rider.Uid,
                    Status = GroupJoinRequestStatus.Pending, Type = GroupJoinRequestType.Invitation, CreatedAt = DateTime.UtcNow
                };
                group.Requests.Add(request);
            }
            Notify(invited, group.Id, $"{rider.Profile.UserName} invites you to {group.Name}.", group.LogoUrl, $"Join {group.Name}",
                ("Show", ShowGroupLink(group)));
            return (request, null);
        }

        /// <summary>
        /// Answers a pending join request or invitation: approve or decline a join request (the
        /// group's owner or an admin), accept or decline an invitation (the invited rider), cancel
        /// a join request (the rider who asked). Null with the error code when the rider may not.
        /// </summary>
        public (GroupJoinRequestContractData Request, string Refusal) Resolve(SocialGroup group, Account rider, string requestId, GroupJoinRequestType type, GroupJoinRequestStatus status)
        {
            Account asking;
            lock (Gate)
            {
                var request = group.Requests.FirstOrDefault(r => r.Id == requestId && r.Type == type);
                if (request == null || request.Status != GroupJoinRequestStatus.Pending)
                    return (null, "NOT_APPLICABLE");
                asking = AccountByUid(request.User.FirebaseUid);
                var own = asking == rider;
                var manager = group.Member(rider.Uid)?.Role is GroupUserRole.Owner or GroupUserRole.Admin;
                var allowed = type == GroupJoinRequestType.Invitation ? own
                    : status == GroupJoinRequestStatus.Cancelled ? own
                    : manager;
                if (!allowed)
                    return (null, own ? "NOT_APPLICABLE" : "INSUFFICIENT_ROLE");
                if (status == GroupJoinRequestStatus.Approved)
                {
                    var refusal = JoinRefusal(group, asking);
                    if (refusal != null)
                        return (null, refusal);
                    AddMember(group, asking);
                }
                (request.Status, request.ResolvedAt) = (status, DateTime.UtcNow);
                PushGroupPage(group, asking);
                if (type == GroupJoinRequestType.Invitation || status == GroupJoinRequestStatus.Cancelled)
                    return (request, null);
            }
            var answer = status == GroupJoinRequestStatus.Approved ? "approved" : "declined";
            Notify(asking, group.Id, $"Your request to join {group.Name} was {answer}.", group.LogoUrl, null, ("Show", ShowGroupLink(group)));
            return (group.Requests.First(r => r.Id == requestId), null);
        }

        /// <summary>
        /// Tells the rider that the group's page changed for the rider (joined, left, asked), so an
        /// open one loads again.
        /// </summary>
        private void PushGroupPage(SocialGroup group, Account rider) =>
            PushPageUpdated(rider.Uid, group.IsClub ? "ClubDetailScreen" : "CommunityDetailScreen", group.IsClub ? "club-id" : "community-id", group.Id);

        private static string ShowGroupLink(SocialGroup group) =>
            group.IsClub ? "com.sydenor://show-club-detail?club-id=" + group.Id : "com.sydenor://go-to?path=CommunityDetailScreen&parameters[community-id]=" + group.Id;

        public List<GroupJoinRequestContractData> JoinRequests(IEnumerable<SocialGroup> groups, Func<GroupJoinRequestContractData, bool> which, int offset, int limit)
        {
            lock (Gate)
                return groups.SelectMany(g => g.Requests).Where(which).OrderByDescending(r => r.CreatedAt).Skip(offset).Take(limit).ToList();
        }

        /// <summary>
        /// A page of a list kept newest first: the first items, those after a cursor (older) or
        /// before one (newer), with the cursors of the next (older) and previous pages.
        /// </summary>
        public static (List<T> Items, GroupFeedCursorsContractData Cursors) Page<T>(List<T> newestFirst, Func<T, string> id, string after, string before, int limit)
        {
            var index = newestFirst.FindIndex(item => id(item) == (after ?? before));
            var items = after != null ? newestFirst.Skip(index + 1).Take(limit).ToList()
                : before != null ? newestFirst.Take(Math.Max(0, index)).TakeLast(limit).ToList()
                : newestFirst.Take(limit).ToList();
            var last = items.Count == 0 ? -1 : newestFirst.IndexOf(items[^1]);
            var first = items.Count == 0 ? -1 : newestFirst.IndexOf(items[0]);
            return (items, new GroupFeedCursorsContractData
            {
                Next = last >= 0 && last < newestFirst.Count - 1 ? id(items[^1]) : null,
                Previous = first > 0 ? id(items[0]) : null
            });
        }

        public GroupFeedItemContractData Post(SocialGroup group, GroupPost post) => new GroupFeedItemContractData
        {
            Id = post.Id, GroupId = group.Id, Author = PublicProfile(AccountByUid(post.Author)), Content = post.Content, IsPinned = post.IsPinned,
            CreatedAt = post.CreatedAt, UpdatedAt = post.CreatedAt, CommentsCount = post.Comments.Count, ContentPreviews = new(),
            RecentComments = post.Comments.Take(2).Select(c => Comment(post, c)).ToList()
        };

        public GroupFeedCommentItemContractData Comment(GroupPost post, GroupPost comment) => new GroupFeedCommentItemContractData
        {
            Id = comment.Id, ParentId = post.Id, Author = PublicProfile(AccountByUid(comment.Author)), Content = comment.Content,
            CreatedAt = comment.CreatedAt, UpdatedAt = comment.CreatedAt, ContentPreviews = new()
        };

        public GroupMessageboardItemContractData BoardMessage(SocialGroup group, GroupPost message) => new GroupMessageboardItemContractData
        {
            Id = message.Id, GroupId = group.Id, Author = PublicProfile(AccountByUid(message.Author)), Content = message.Content,
            CreatedAt = message.CreatedAt, ContentPreviews = new()
        };

        public GroupMessageboardEntryContractData BoardEntry(SocialGroup group, GroupPost entry) => entry.Author == null
            ? new GroupMessageboardEntryContractData
            {
                Id = entry.Id, Type = GroupMessageboardEntryType.System, CreatedAt = entry.CreatedAt,
                SystemMessage = new GroupSystemMessageContractData
                {
                    Id = entry.Id, GroupId = group.Id, Variant = entry.Variant ?? GroupSystemMessageVariant.Default, Text = entry.Content,
                    CreatedAt = entry.CreatedAt, ContentPreviews = new()
                }
            }
            : new GroupMessageboardEntryContractData { Id = entry.Id, Type = GroupMessageboardEntryType.User, CreatedAt = entry.CreatedAt, UserMessage = BoardMessage(group, entry) };

        /// <summary>
        /// A member's new post (parent null), comment on a post, or message board entry; the
        /// group's /main connections hear of it. The error code when the rider is not a member or
        /// the post is unknown.
        /// </summary>
        public (GroupPost Post, string Refusal) Write(SocialGroup group, Account rider, string parentId, string content, bool messageboard)
        {
            lock (Gate)
            {
                if (group.Member(rider.Uid) == null)
                    return (null, "NOT_MEMBER");
                var parent = parentId == null ? null : group.Feed.FirstOrDefault(p => p.Id == parentId);
                if (parentId != null && parent == null)
                    return (null, "NOT_APPLICABLE");
                var post = new GroupPost { Id = (messageboard ? "message-" : parentId == null ? "post-" : "comment-") + Guid.NewGuid().ToString("N"), Author = rider.Uid, Content = content, CreatedAt = DateTime.UtcNow };
                (messageboard ? group.Messageboard : parent?.Comments ?? group.Feed).Insert(0, post);
                if (messageboard)
                    group.LastRead[rider.Uid] = post.Id;
                PushMessagingPlatformUpdated(group.Id, messageboard ? "CLUB_MESSAGEBOARD" : group.IsClub ? "CLUB_FEED" : "COMMUNITY_FEED",
                    parentId == null ? "POST_CREATED" : "COMMENT_CREATED", post.Id, parentId);
                if (messageboard)
                    PushNewMessageboardEntry(group);
                return (post, null);
            }
        }

        /// <summary>
        /// Removes a post, a comment or a message board entry: its author's own, or any by the
        /// group's owner or an admin. The error code when it is unknown or the rider may not.
        /// </summary>
        public string Delete(SocialGroup group, Account rider, List<GroupPost> list, string id, string parentId, string platform)
        {
            lock (Gate)
            {
                var post = list.FirstOrDefault(p => p.Id == id);
                if (post == null)
                    return "NOT_APPLICABLE";
                if (post.Author != rider.Uid && group.Member(rider.Uid)?.Role is not (GroupUserRole.Owner or GroupUserRole.Admin))
                    return "INSUFFICIENT_ROLE";
                list.Remove(post);
                PushMessagingPlatformUpdated(group.Id, platform, parentId == null ? "POST_DELETED" : "COMMENT_DELETED", id, parentId);
                return null;
            }
        }

        /// <summary>
        /// Pins a post (the one pinned before is unpinned) or unpins it: the group's owner or an
        /// admin. The error code when it is unknown or the rider may not.
        /// </summary>
        public string Pin(SocialGroup group, Account rider, string postId, bool pin)
        {
            lock (Gate)
            {
                var post = group.Feed.FirstOrDefault(p => p.Id == postId);
                if (post == null)
                    return "NOT_APPLICABLE";
                if (group.Member(rider.Uid)?.Role is not (GroupUserRole.Owner or GroupUserRole.Admin))
                    return "INSUFFICIENT_ROLE";
                foreach (var other in group.Feed)
                    other.IsPinned = false;
                post.IsPinned = pin;
                PushMessagingPlatformUpdated(group.Id, group.IsClub ? "CLUB_FEED" : "COMMUNITY_FEED", pin ? "POST_PINNED" : "POST_UNPINNED", postId, null);
                return null;
            }
        }

        /// <summary>
        /// The message board entry the rider read last (the newest, unless marked otherwise) and
        /// how many are newer.
        /// </summary>
        public GroupMessageboardLastReadContractData LastRead(SocialGroup group, Account rider, string messageId = null)
        {
            lock (Gate)
            {
                if (messageId != null)
                    group.LastRead[rider.Uid] = messageId;
                var read = group.LastRead.GetValueOrDefault(rider.Uid);
                var index = group.Messageboard.FindIndex(m => m.Id == read);
                return new GroupMessageboardLastReadContractData { Cursor = read, UnreadCount = index < 0 ? group.Messageboard.Count : index };
            }
        }

        public ReportContractData Report(Account rider, SoldeTia.Bff.Model.Requests.CreateReportRequestBody body)
        {
            var report = new ReportContractData
            {
                Id = "report-" + Guid.NewGuid().ToString("N"), SubjectType = body.SubjectType, SubjectId = body.SubjectId, Reason = body.Reason,
                ReportedBy = rider.Uid, Status = ReportStatus.Pending, CreatedAt = DateTime.UtcNow
            };
            lock (Gate)
                reports.Add(report);
            return report;
        }

        /// <summary>
        /// The tile of a club or community item, leading to its detail; null for another item.
        /// </summary>
        private JsonNode GroupTile(ContentItem item, Account rider)
        {
            if (Groups.FirstOrDefault(g => g.IsClub && g.Id == item.Club) is { } club)
                return DataContainer("ClubDetailScreen", "club-id", club.Id, ContentEntityType.Club, new ClubTileViewModelContractData
                {
                    Id = club.Id, Name = club.Name, LogoUrl = club.LogoUrl, MembersCount = club.Members.Count, Country = club.Country,
                    Multinational = club.Multinational, Focus = club.Focus, AvgRidingTime = club.AvgRidingTime, AvgWattsPerKg = club.AvgWattsPerKg,
                    IsRecruiting = club.IsRecruiting, Labels = club.Labels
                });
            if (Groups.FirstOrDefault(g => !g.IsClub && g.Id == item.Community) is { } community)
                return DataContainer("CommunityDetailScreen", "community-id", community.Id, ContentEntityType.Community, new CommunityTileViewModelContractData
                {
                    Id = community.Id, Name = community.Name, LogoUrl = community.LogoUrl, CoverImageUrl = community.CoverImageUrl,
                    Labels = community.Labels, MembersCount = community.Members.Count, Country = community.Country, Multinational = community.Multinational
                });
            return null;
        }

        /// <summary>
        /// Tells another rider of the group, with a link to it.
        /// </summary>
        public void Share(SocialGroup group, Account rider, Account to) =>
            Notify(to, group.Id, $"{rider.Profile.UserName} shared {group.Name} with you.", group.LogoUrl, null, ("Show", ShowGroupLink(group)));
    }

    /// <summary>
    /// social.json: the clubs and the communities.
    /// </summary>
    public sealed class SocialCatalog
    {
        public List<SocialGroup> Clubs { get; set; }
        public List<SocialGroup> Communities { get; set; }
    }

    /// <summary>
    /// A club or a community. The seed gives times as days or hours ago.
    /// </summary>
    public sealed class SocialGroup
    {
        public string Id { get; set; }
        public bool IsClub { get; set; }
        public string Name { get; set; }
        public string Tag { get; set; }
        public string Description { get; set; }
        public string LogoUrl { get; set; }
        public string CoverImageUrl { get; set; }
        public GroupRestrictionType RestrictionType { get; set; }
        public GroupAccessLevel FeedAccessLevel { get; set; }
        public string Country { get; set; }
        public bool Multinational { get; set; }
        public GroupFocusType Focus { get; set; }
        public GroupAvgRidingTimeType AvgRidingTime { get; set; }
        public GroupAvgWattsPerKgType AvgWattsPerKg { get; set; }
        public bool IsRecruiting { get; set; }
        public string[] Labels { get; set; } = Array.Empty<string>();
        public int ClubPoints { get; set; }
        public int CreatedDaysAgo { get; set; }
        public DateTime CreatedAt { get; set; }
        public List<GroupMember> Members { get; set; } = new List<GroupMember>();

        /// <summary>
        /// The feed's posts, the newest first.
        /// </summary>
        public List<GroupPost> Feed { get; set; } = new List<GroupPost>();

        /// <summary>
        /// The message board's entries, the newest first.
        /// </summary>
        public List<GroupPost> Messageboard { get; set; } = new List<GroupPost>();

        public List<GroupJoinRequestContractData> Requests { get; set; } = new List<GroupJoinRequestContractData>();

        /// <summary>
        /// The message board entry each member read last, by the member's id.
        /// </summary>
        public Dictionary<string, string> LastRead { get; set; } = new Dictionary<string, string>();

        public GroupMember Member(string uid) => Members.FirstOrDefault(m => m.Uid == uid);
    }

    public sealed class GroupMember
    {
        public string Uid { get; set; }
        public GroupUserRole Role { get; set; }
        public int JoinedDaysAgo { get; set; }
        public DateTime JoinedAt { get; set; }
    }

    /// <summary>
    /// A feed post (with its comments, the newest first), a comment, or a message board entry; an
    /// entry with no author is the group's own note.
    /// </summary>
    public sealed class GroupPost
    {
        public string Id { get; set; }
        public string Author { get; set; }
        public string Content { get; set; }
        public double HoursAgo { get; set; }
        public DateTime CreatedAt { get; set; }
        public bool IsPinned { get; set; }
        public GroupSystemMessageVariant? Variant { get; set; }
        public List<GroupPost> Comments { get; set; } = new List<GroupPost>();
    }

    /// <summary>
    /// The filters of a club or community search.
    /// </summary>
    public sealed class GroupSearch
    {
        public string SearchQuery { get; set; }
        public string Ids { get; set; }
        public string UserIds { get; set; }
        public string Country { get; set; }
        public bool? IsRecruiting { get; set; }
        public bool? ExcludeUserGroups { get; set; }
        public int? Offset { get; set; }
        public int? Limit { get; set; }
    }
}
