using JetBrains.Annotations;
using Sydenor.Backend.Route.Model;
using System;
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Route.Detail
{
    [UsedImplicitly]
    public class RouteCreatorPreviewData
    {
        public string Name { get; set; }
        public double DistanceMeters { get; set; }
        /// <summary>
        /// Decimal here; RouteOverview truncates it to whole metres.
        /// </summary>
        public decimal AscendedMeters { get; set; }
        public string GeometryJsonUrl { get; set; }

        /// <summary>
        /// Empty if no videos available, otherwise the first generation should have 540 as first,
        /// while all generations have 1440 as first.
        /// </summary>
        [Obsolete("Was replaced by VideoGenerations")]
        public RouteVideoSetData[] VideoSet { get; set; }
        /// <summary>
        /// This replaces VideoSet; it may be null or empty when no video exists.
        /// </summary>
        public RouteVideoGeneration[] VideoGenerations { get; set; }
        public RouteArPropertiesData ArProperties { get; set; }
    }
}
