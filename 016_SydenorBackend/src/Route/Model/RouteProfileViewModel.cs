/*
 * Builds the profile view state for one route from its contract data: id, climb, progress,
 * geometry URL, converted geometry points, and wrapped segment and climb lists. All values are set
 * once in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeTia.Bff.Model.Content.Response.Route;
using Sydenor.Backend.Common.Model;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Route.Api;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Route.RouteClimbs.Model;
using Sydenor.Backend.Route.RouteSegments.Model;
using Sydenor.Backend.Utils;

namespace Sydenor.Backend.Route.Model
{
    public class RouteProfileViewModel : IContentData
    {
        public IReadOnlyList<RouteGeometryPointData> Geometry { get; }
        public double AscendedMeters { get; }
        public float UserProgress { get; }
        public int RouteId { get; }
        public string GeometryJsonUrl { get; }
        public List<RouteSegment> RouteSegments { get; }
        public List<RouteClimb> RouteClimbs { get; }

        public RouteProfileViewModel(RouteProfileViewModelContractData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data), "Contract data cannot be null.");
            }

            RouteId = data.RouteId;
            AscendedMeters = data.AscendedMeters;
            UserProgress = data.UserProgress;
            GeometryJsonUrl = data.GeometryJsonUrl;
            // ToList gives Geometry a list of its own, built from the converter's result.
            Geometry = RouteConvertor.ToRouteGeometryPointData(data.Geometry).ToList();
            // Missing segments or climbs become empty lists, so neither property is null after
            // construction.
            RouteSegments = data.Segments?.Select(s => new RouteSegment(s)).ToList() ?? new List<RouteSegment>();
            RouteClimbs = data.Climbs?.Select(c => new RouteClimb(c)).ToList() ?? new List<RouteClimb>();
        }
    }
}
