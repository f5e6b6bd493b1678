/*
 * Holds one leaderboard row as immutable values set once by the constructor. Nothing here computes
 * or checks them, so the caller supplies the position, the totals and the current-user and friend
 * flags already worked out.
 */
using System;

namespace Sydenor.Backend.Social.Club.Model {
    /// <summary>
    /// One row of the club leaderboard screen: a member with the totals the list can be sorted by.
    /// </summary>
    public class ClubLeaderboardScreenItemData {
        public int Position { get; }
        public string ProfileImageUrl { get; }
        public string UserId { get; }
        public string UserName { get; }
        public double DistanceMeters { get; }
        public double AscendedMeters { get; }
        public double IndoorDistanceMeters { get; }
        /// <summary>
        /// The indoor and outdoor distances are stored as given; nothing here ties their sum to
        /// DistanceMeters.
        /// </summary>
        public double OutdoorDistanceMeters { get; }
        public double DurationSeconds { get; }
        public DateTime JoinedAt { get; }
        public bool IsCurrentUser { get; }
        public bool IsFriend { get; }
        public string CountryCode { get; }

        /// <summary>
        /// The thirteen parameters are positional, and several share a type: five doubles, two
        /// bools and four strings. Swapping two of the same type at a call site still compiles, so
        /// keep the arguments in exactly this order.
        /// </summary>
        public ClubLeaderboardScreenItemData(int position, string profileImageUrl, string userId, string userName,
            double distanceMeters, double ascendedMeters, double indoorDistanceMeters, double outdoorDistanceMeters,
            double durationSeconds, DateTime joinedAt, bool isCurrentUser, bool isFriend, string countryCode) {
            Position = position;
            ProfileImageUrl = profileImageUrl;
            UserId = userId;
            UserName = userName;
            DistanceMeters = distanceMeters;
            AscendedMeters = ascendedMeters;
            IndoorDistanceMeters = indoorDistanceMeters;
            OutdoorDistanceMeters = outdoorDistanceMeters;
            DurationSeconds = durationSeconds;
            JoinedAt = joinedAt;
            IsCurrentUser = isCurrentUser;
            IsFriend = isFriend;
            CountryCode = countryCode;
        }
    }
}
