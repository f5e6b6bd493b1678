/*
 * Holds the expected outcome for one segment: a position out of a total count, the leaderboard
 * gender, the friends beaten, and an overall and a friends leaderboard with their titles. The
 * constructor copies scalar values as given and turns each contract list into
 * RouteSegmentLeaderboardEntry objects. It replaces a missing list with an empty one, so none of
 * the three lists is null right after construction.
 */
using SoldeTia.Bff.Model.Response;
using System;
using System.Collections.Generic;
using System.Linq;
using ContractRouteSegmentLeaderboardGender = SoldeTia.Bff.Model.Response.RouteSegmentLeaderboardGender;

namespace Sydenor.Backend.Route.RouteSegments.Model
{
    public class RouteSegmentExpectedResult
    {
        public string SegmentId { get; set; }
        public int Position { get; set; }
        public int TotalCount { get; set; }
        public ContractRouteSegmentLeaderboardGender LeaderboardGender { get; set; }
        /// <summary>
        /// Copied from the contract rather than counted from FriendsBeaten, so it can differ from
        /// that list's length.
        /// </summary>
        public int TotalCountFriendsBeaten { get; set; }
        public List<RouteSegmentLeaderboardEntry> FriendsBeaten { get; set; }
        public List<RouteSegmentLeaderboardEntry> Leaderboard { get; set; }
        public string LeaderboardTitle { get; set; }
        public List<RouteSegmentLeaderboardEntry> FriendsLeaderboard { get; set; }
        public string FriendsLeaderboardTitle { get; set; }
        public int TotalFriendLeaderboardCount { get; set; }

        public RouteSegmentExpectedResult(RouteSegmentExpectedResultContractData contractData)
        {
            if (contractData == null)
            {
                throw new ArgumentNullException(nameof(contractData));
            }

            SegmentId = contractData.SegmentId;
            Position = contractData.Position;
            TotalCount = contractData.TotalCount;
            LeaderboardGender = contractData.LeaderboardGender;
            TotalCountFriendsBeaten = contractData.TotalCountFriendsBeaten;
            // A null element inside any of these lists makes the entry constructor throw
            // ArgumentNullException. Nothing here catches it, so the whole result fails to build.
            FriendsBeaten =
                contractData.FriendsBeaten?.Select(f => new RouteSegmentLeaderboardEntry(f)).ToList() ??
                new List<RouteSegmentLeaderboardEntry>();
            Leaderboard = contractData.Leaderboard?.Select(l => new RouteSegmentLeaderboardEntry(l)).ToList() ??
                          new List<RouteSegmentLeaderboardEntry>();
            LeaderboardTitle = contractData.LeaderboardTitle;
            FriendsLeaderboard = contractData.FriendsLeaderboard?.Select(f => new RouteSegmentLeaderboardEntry(f))
                .ToList() ?? new List<RouteSegmentLeaderboardEntry>();
            FriendsLeaderboardTitle = contractData.FriendsLeaderboardTitle;
            TotalFriendLeaderboardCount = contractData.TotalFriendLeaderboardCount;
        }
    }
}
