/*
 * Stores one leaderboard row: rider id, name, profile image, time and effort type. The contract
 * constructor rejects a null container. The value constructor copies its arguments with no checks,
 * so any string may be null.
 */
using SoldeTia.Bff.Model.Response;
using System;
using ContractRouteSegmentEffortType = SoldeTia.Bff.Model.Response.RouteSegmentEffortType;

namespace Sydenor.Backend.Route.RouteSegments.Model
{
    public class RouteSegmentLeaderboardEntry
    {
        public string FirebaseUid { get; }
        public string Name { get; }
        public string ProfileImageUrl { get; }
        public double TimeInSeconds { get; }
        public ContractRouteSegmentEffortType Type { get; }

        public RouteSegmentLeaderboardEntry(RouteSegmentLeaderboardEntryContractData container)
        {
            if (container == null)
            {
                throw new ArgumentNullException(nameof(container));
            }

            FirebaseUid = container.FirebaseUid;
            Name = container.Name;
            ProfileImageUrl = container.ProfileImageUrl;
            TimeInSeconds = container.TimeInSeconds;
            Type = container.Type;
        }

        /// <summary>
        /// Arguments come in a different order from the properties: the time comes second, before
        /// the name.
        /// </summary>
        public RouteSegmentLeaderboardEntry(string firebaseUid, double timeInSeconds, string name, string profileImageUrl,
            ContractRouteSegmentEffortType type)
        {
            FirebaseUid = firebaseUid;
            Name = name;
            ProfileImageUrl = profileImageUrl;
            TimeInSeconds = timeInSeconds;
            Type = type;
        }
    }
}
