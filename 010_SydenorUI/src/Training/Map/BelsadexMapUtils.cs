/*
 * Extension helpers that move route points between longitude/latitude/height and Unity world
 * coordinates through a BelsadexGeoreference, going by way of Earth-centred Earth-fixed
 * coordinates on the WGS84 ellipsoid in both directions. Route point lists can have their
 * altitudes replaced by sampled terrain heights or set to zero, be turned into Unity positions
 * with a vertical offset, and be coloured per segment by slope. The altitude helpers change the
 * point objects in place, so running them on a CopyGeometry result leaves the source points
 * untouched.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BelsadexForUnity;
using NLog;
using Sydenor.Backend.Route.Model;
using Sydenor.UI.UIToolkit.Common.Graph;
using PeldaRia.Logging;
using Unity.Mathematics;
using UnityEngine;

namespace Sydenor.UI.Training.Map
{
    /// <summary>
    /// Helpers that convert between longitude/latitude/height and Unity space through a Belsadex
    /// georeference, and that work on route geometry.
    /// </summary>
    public static class BelsadexMapUtils
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Converts to ECEF in double precision and lets the georeference map that into Unity
        /// space; only the final narrowing to float for Vector3 loses precision.
        /// </summary>
        public static Vector3 TransformLonLatHeightToUnity(this BelsadexGeoreference georeference, double longitude, double latitude, double height)
        {
            var teePos = BelsadexWgs84Ellipsoid.LongitudeLatitudeHeightToEarthCenteredEarthFixed(new double3(longitude, latitude, height));

            var teePosInWorld = georeference.TransformEarthCenteredEarthFixedPositionToUnity(teePos);
            return new Vector3((float) teePosInWorld.x, (float) teePosInWorld.y, (float) teePosInWorld.z);
        }

        /// <summary>
        /// Reverses the method above by widening the float position to double. The returned z is
        /// the height, the same component that terrain sampling reads as altitude.
        /// </summary>
        public static double3 TransformUnityPositionToLonLatHeight(this BelsadexGeoreference georeference, Vector3 unityPos)
        {
            var position = new double3(unityPos.x, unityPos.y, unityPos.z);

            return BelsadexWgs84Ellipsoid.EarthCenteredEarthFixedToLongitudeLatitudeHeight(
                georeference.TransformUnityPositionToEarthCenteredEarthFixed(position)
            );
        }

        public static async Task SnapAllPointsToTerrainAsync(this IReadOnlyList<RouteGeometryPointData> geometry, Belsadex3DTileset tileset)
        {
            // Only longitude and latitude come from the points. The height slot starts at zero and
            // is replaced by the sampled value, and index i here matches index i in the result
            // arrays.
            var positions = new double3[geometry.Count];
            for (var i = 0; i < positions.Length; i++)
            {
                positions[i] = new double3(geometry[i].Longitude, geometry[i].Latitude, 0);
            }

            var sampleHeightResult = await tileset.SampleHeightMostDetailed(positions);
            // An empty result means no sample came back at all, so every point keeps its previous
            // altitude and no warning is logged.
            if (sampleHeightResult.longitudeLatitudeHeightPositions.Length == 0)
            {
                return;
            }

            var failedPointsCount = 0;
            for (var i = 0; i < positions.Length; i++)
            {
                // A point whose sample failed keeps its old altitude rather than being zeroed; it
                // is only counted for the single warning below.
                if (sampleHeightResult.sampleSuccess[i])
                {
                    var altitude = sampleHeightResult.longitudeLatitudeHeightPositions[i].z;
                    geometry[i].Altitude = altitude;
                    continue;
                }

                failedPointsCount++;
            }

            if (failedPointsCount > 0)
            {
                Log.Warn($"Failed to snap {failedPointsCount} points to terrain.");
            }
        }
        
        public static void ResetAltitudeToZero(this IReadOnlyList<RouteGeometryPointData> geometry)
        {
            foreach (var point in geometry)
            {
                point.Altitude = 0;
            }
        }

        /// <summary>
        /// The point's altitude plus heightDifference becomes the height, so a heightDifference of
        /// 2 lifts a point at altitude 120 to 122 before conversion. The result has one position
        /// per point, in the same order.
        /// </summary>
        public static List<Vector3> ConvertRoutePointsToUnityPositions(
            this IReadOnlyList<RouteGeometryPointData> geometry,
            BelsadexGeoreference belsadexGeoreference,
            double heightDifference = 0d
        )
        {
            var pointsOnTerrain = new List<Vector3>();

            foreach (var point in geometry)
            {
                var position = TransformLonLatHeightToUnity(belsadexGeoreference, point.Longitude, point.Latitude, point.Altitude + heightDifference);
                pointsOnTerrain.Add(position);
            }

            return pointsOnTerrain;
        }
        
        /// <summary>
        /// Gives one colour per point. Point i gets the slope colour of the segment from i to i+1,
        /// computed from the two altitudes over the distance difference. The last point repeats the
        /// colour of the final segment, so the colour count matches the point count.
        /// </summary>
        public static List<Color> GetSlopeSegmentColorsFromRoute(this IReadOnlyList<RouteGeometryPointData> routeGeometry)
        {
            var colors = new List<Color>();
            for (var i = 0; i < routeGeometry.Count; i++)
            {
                if (i >= routeGeometry.Count - 1)
                {
                    colors.Add(colors[i - 1]);
                    continue;
                }
                
                var next = routeGeometry[i + 1];
                var current = routeGeometry[i];

                var color = RouteGraphPainter.RouteSlopeColor(
                    current.Altitude,
                    next.Altitude,
                    next.Distance - current.Distance
                );

                colors.Add(color);
            }

            return colors;
        }
        
        /// <summary>
        /// Builds new point objects from the four copied fields, so the in-place altitude helpers
        /// can work on the copy without changing the original points.
        /// </summary>
        public static IReadOnlyList<RouteGeometryPointData> CopyGeometry(
            this IReadOnlyList<RouteGeometryPointData> geometry
        ) =>
            geometry.Select(routeGeometryPointData => new RouteGeometryPointData
                           {
                               Latitude = routeGeometryPointData.Latitude,
                               Longitude = routeGeometryPointData.Longitude,
                               Distance = routeGeometryPointData.Distance,
                               Altitude = routeGeometryPointData.Altitude,
                           })
                    .ToList();
    }
}
