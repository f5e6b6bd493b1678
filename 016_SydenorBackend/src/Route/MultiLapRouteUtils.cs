/*
 * Turns a single-lap route into a repeated-lap one and splits running distances into laps.
 * ToMultiLapRouteDetail builds stitched geometry and a lap-finish marker, hands both to the
 * detail's own multi-lap method, then returns that same detail. GetCurrentLap and GetLapDistance
 * give a zero-based lap index and the distance within that lap.
 */
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Translation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sydenor.Backend.Route
{
    public static class MultiLapRouteUtils
    {
        public static RouteDetail ToMultiLapRouteDetail(this RouteDetail detail, int lapCount)
        {
            IReadOnlyList<RouteGeometryPointData> geometry = CreateMultiLapRouteGeometry(detail.Geometry, lapCount);
            // The finish takes the overview distance as the lap length, while the geometry offsets
            // each lap by its last point's distance.
            EventFinish eventFinish = CreateMultiLapEventFinish(lapCount, detail.RouteOverview.DistanceMeters);
            
            detail.ToMultiLapRouteDetail(detail, lapCount, geometry, eventFinish);
            return detail;
        }

        public static int GetCurrentLap(double distance, double lapLength)
        {
            // Shift standard ceiling rounding to 0-based indexing by subtracting 1
            const int lapIndexShift = 1;
            // Distance 250 with lap 100 gives ceil(2.5) - 1 = 2. Distance 200 gives ceil(2) - 1 =
            // 1, so an exact boundary counts as the end of the earlier lap, and distance 0 gives
            // -1, clamped below to 0.
            var currentLap = (int)Math.Ceiling(distance / lapLength) - lapIndexShift;
            return Math.Max(currentLap, 0);
        }

        public static double GetLapDistance(double distance, double lapLength)
        {
            int currentLap = GetCurrentLap(distance, lapLength);

            // Distance 250 with lap 100 gives 250 - 2 * 100 = 50, while 200 gives 200 - 100 = 100,
            // a full lap rather than 0.
            return distance - (currentLap * lapLength);
        }

        // Stitch laps consecutively by offsetting cumulative distance
        private static IReadOnlyList<RouteGeometryPointData> CreateMultiLapRouteGeometry(
            IReadOnlyList<RouteGeometryPointData> geometry,
            int lapCount)
        {
            if (geometry == null)
            {
                throw new ArgumentNullException(nameof(geometry));
            }

            const int minGeometryPoints = 2;
            // Two points are the minimum, because the last point supplies the lap length and is
            // dropped on every lap except the final one.
            if (geometry.Count < minGeometryPoints)
            {
                throw new ArgumentException("Route must contains at least two geometry points.", nameof(geometry));
            }

            var lastPoint = geometry.Last();
            double distanceOffset = lastPoint.Distance;
            
            List<RouteGeometryPointData> coordinates = new List<RouteGeometryPointData>();
            for (int i = 0; i < lapCount; i++)
            {
                for (int j = 0; j < geometry.Count; j++)
                {
                    // The next lap restarts at the first point, so the last point of each
                    // non-final lap is skipped; 3 points over 2 laps yields 2 + 3 = 5 points.
                    bool isLapTransitionPoint = j == geometry.Count - 1;
                    bool isLastLap = i >= lapCount - 1;
                    if (isLapTransitionPoint && !isLastLap)
                    {
                        continue;
                    }

                    RouteGeometryPointData basePoint = geometry[j];

                    RouteGeometryPointData point = new RouteGeometryPointData
                    {
                        Latitude = basePoint.Latitude,
                        Longitude = basePoint.Longitude,
                        Altitude = basePoint.Altitude,
                        Distance =  basePoint.Distance + (i * distanceOffset)
                    };

                    coordinates.Add(point);
                }
            }

            return coordinates;
        }
        
        private static EventFinish CreateMultiLapEventFinish(int lapCount, double lapLength)
        {
            // Distance is lapCount times lapLength, so 3 laps of 5000 m give 15000, and the name
            // is the translated lap-finish text followed by the lap count.
            return new EventFinish
            {
                Name = I18n.Route.Get("LapFinish", true) + $" {lapCount}",
                DistanceMeters = lapCount * lapLength,
                IsLapFinish = true
            };
        }
    }
}
