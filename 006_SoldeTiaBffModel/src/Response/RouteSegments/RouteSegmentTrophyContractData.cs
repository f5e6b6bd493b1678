/*
 * Describes one awarded segment trophy: its segment, value, type, title, time and award date, plus
 * leaderboard and ride-again links and the route's id and name.
 */
using System;

namespace SoldeTia.Bff.Model.Response.RouteSegments
{
    public class RouteSegmentTrophyContractData
    {
        public RouteSegmentInfoContractData SegmentInfo { get; set; }
        public int Value { get; set; }
        public RouteSegmentTrophyType Type { get; set; }
        public string Title { get; set; }
        public DateTime RewardedAt { get; set; }
        public double TimeSeconds { get; set; }
        public string LeaderboardUrl { get; set; }
        public string RouteId { get; set; }
        public string RouteName { get; set; }
        public string RideAgainActionUrl { get; set; }
    }
}
