/*
 * Summarizes one route of a world for list responses; the route detail type inherits it and adds a
 * description and geometry points.
 */
using System;

namespace SoldeTia.Bff.Model.Response.World
{
    /// <summary>
    /// Item of a list of routes in a world.
    /// </summary>
    [Serializable]
    public class WorldRouteListItemContractData
    {
        public Guid Guid { get; set; }

        public string WorldSlug { get; set; }

        public int WorldId { get; set; }

        public int RouteId { get; set; }

        public string Name { get; set; }

        public double DistanceMeters { get; set; }

        public double AscendedMeters { get; set; }

        public int OnlineRidersCount { get; set; }

        public string Thumbnail { get; set; }

        public WorldRouteSlopeContractData Slope { get; set; }

        /// <summary>
        /// Defaults to an empty array, not null, so it can be enumerated without a null check.
        /// </summary>
        public int[] Edges { get; set; } = Array.Empty<int>();
    }
}
