/*
 * Builds a read-only trophy for a route segment from contract data. The nested segment and the two
 * action links are created only when their source is present, so consumers must null-check
 * Segment, LeaderboardUrl and RideAgainAction.
 */
using System;
using SoldeTia.Bff.Model.Response.RouteSegments;
using Sydenor.Backend.Sys;

namespace Sydenor.Backend.Route.RouteSegments.Model
{
    public class RouteSegmentTrophy
    {
        public RouteSegment Segment { get; }
        public int Value { get; }
        public RouteSegmentTrophyType Type { get; }
        public string Title { get; }
        public DateTime RewardedAt { get;  }
        public double TimeSeconds { get;  }
        public RemoteAppAction LeaderboardUrl { get; }
        public string RouteName { get; }
        public RemoteAppAction RideAgainAction { get;  }

        public RouteSegmentTrophy(RouteSegmentTrophyContractData contractData)
        {
            // Null input fails here with ArgumentNullException before any property is set.
            if (contractData is null)
                throw new ArgumentNullException(nameof(contractData));

            Segment = contractData.SegmentInfo != null ? new RouteSegment(contractData.SegmentInfo) : null;
            
            Value = contractData.Value;
            Type = contractData.Type;
            Title = contractData.Title;
            RewardedAt = contractData.RewardedAt;
            TimeSeconds = contractData.TimeSeconds;

            // An empty URL string is treated the same as null and produces no action.
            LeaderboardUrl = !string.IsNullOrEmpty(contractData.LeaderboardUrl)
                ? new RemoteAppAction(contractData.LeaderboardUrl)
                : null;
            
            RouteName = contractData.RouteName;
            
            // Uses the same rule as LeaderboardUrl: a null or empty ride-again URL leaves
            // RideAgainAction null.
            RideAgainAction = !string.IsNullOrEmpty(contractData.RideAgainActionUrl)
                ? new RemoteAppAction(contractData.RideAgainActionUrl)
                : null;
        }
    }
}
