namespace Sydenor.Backend.Social.Club.Model {
    /// <summary>
    /// One row of the club leaderboard widget: a member ranked by distance.
    /// </summary>
    public class ClubLeaderboardWidgetItemData {
        public int Position { get; }
        public string UserId { get; }
        public string UserName { get; }
        public double DistanceMeters { get; }
        public bool IsCurrentUser { get; }

        public ClubLeaderboardWidgetItemData(int position, string userId, string userName, double distanceMeters, bool isCurrentUser) {
            Position = position;
            UserId = userId;
            UserName = userName;
            DistanceMeters = distanceMeters;
            IsCurrentUser = isCurrentUser;
        }
    }
}
