/*
 * Mutable result of FriendsConverter.ToOnlineState. Route sets only RouteId, workout sets only
 * WorkoutId, and event sets EventId and may also set RouteId; None and Unknown leave all three
 * null.
 */
using System;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.User.Model;

namespace Sydenor.Backend.Friend.Model
{
    public class FriendOnlineStateData
    {
        public UserOnlineState State { get; set; }
        public FriendOnlineStateEntityType EntityType { get; set; }
        public string EventId { get; set; }
        public int? RouteId { get; set; }
        public int? WorkoutId { get; set; }
        public string EntityTitle { get; set; }
        public string EntityImageUrl { get; set; }
        public IContentData EntityTile { get; set; }
        public bool IsJoinable { get; set; }
        public DateTime StateChangedAt { get; set; }
    }
}
