/*
 * Rider and route-detail shapes for events. BaseRiderData holds the fields common to every rider:
 * ids, name, gender, FTP, weight and avatar. EventRiderData and VirtualRiderData extend it, the
 * first with personal, club and status data and the second with a time-series link.
 * EventRouteDetailData describes the geometry source of a route, its segments, climbs and
 * available video generations.
 */
namespace SoldeTia.Bff.Model.Response
{
    using System;
    using System.Collections.Generic;
    using SoldeTia.Bff.Model.Attributes;
    using SoldeTia.Bff.Model.Basic;

    [Serializable]
    public class BaseRiderData
    {
        public int UserId { get; set; }

        public string FirebaseUid { get; set; }

        public string UserName { get; set; }

        public UserGender Gender { get; set; }

        /// <summary>
        /// Ftp is a double here, while CareerStatusContractData carries it as an int.
        /// </summary>
        public double Ftp { get; set; }

        public int Weight { get; set; }

        public string AvatarUrl { get; set; }
    }

    [Serializable]
    public class EventRiderData : BaseRiderData
    {
        public string FirstName { get; set; }

        public string LastName { get; set; }

        public int Age { get; set; }

        [Obsolete("Replaced by Club. Can be removed after force update to SydenorApp 4.9+")]
        [SoldeTia.Bff.Model.Attributes.LastVersionUsed("4.8", Note = "Replaced by Club. Can be removed after force update to SydenorApp 4.9+")]
        public string TeamName { get; set; }

        public UserCurrentClubContractData Club { get; set; }

        public string CountryCode { get; set; }

        public string JerseyColor { get; set; }

        public EventRiderStatus Status { get; set; }
    }

    [Serializable]
    public class VirtualRiderData : BaseRiderData
    {
        public string FirstName { get; set; }

        /// <summary>
        /// Points to the rider's time series by URL rather than carrying its samples inline.
        /// </summary>
        public string TimeSeriesUrl { get; set; }
    }

    [Serializable]
    public class EventRouteDetailData
    {
        public bool IsVideoRoute { get; set; }

        public string GeometryJsonUrl { get; set; }

        /// <summary>
        /// Segments and Climbs are exposed as read-only lists, so code holding this object cannot
        /// add to them through these properties; both are null until assigned.
        /// </summary>
        public IReadOnlyList<RouteSegmentInfoContractData> Segments { get; set; }

        public IReadOnlyList<RouteClimbContractData> Climbs { get; set; }

        /// <summary>
        /// A HashSet, so each generation number appears at most once and iteration order is not
        /// guaranteed.
        /// </summary>
        public HashSet<int> AvailableVideoGenerations { get; set; }
    }
}
