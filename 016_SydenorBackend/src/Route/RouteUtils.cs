/*
 * Static helpers for route geometry: lists of points sorted by ascending Distance, each with an
 * altitude and coordinates. Lookups by distance go through IndexOfPointForDistance, a binary
 * search. GetAltitude and GetSlope turn its result into the pair of points around a distance.
 * NormalizeGeometry combines these lookups with the altitude extremes and the ascent tier to build
 * a fixed-width profile. Every lookup overwrites the Distance of one static probe point that all
 * callers share. The remaining helpers turn a route into a Trajectory and, for races, an
 * EventFinish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using Sydenor.Backend.Common;
using Sydenor.Backend.Common.Extensions;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Translation;
using PeldaRia.GeoMaths;
using PeldaRia.Logging;
using PeldaRia.Maths;

namespace Sydenor.Backend.Route
{
    public static class RouteUtils
    {
        static readonly ILogger Log = SydenorLogger.GetLogger();
        static bool Debug => Log.IsDebugEnabled;
        /// <summary>
        /// Probe passed to BinarySearch; the comparator reads only its Distance, so one instance
        /// serves every lookup.
        /// </summary>
        static readonly RouteGeometryPointData RouteGeometryPoint = new RouteGeometryPointData();
        
        /// <summary>
        /// Orders points by Distance alone, which is the order BinarySearch in
        /// IndexOfPointForDistance relies on; points at equal distance compare as equal whatever
        /// their altitude.
        /// </summary>
        public class GeometryDistanceComparator : IComparer<RouteGeometryPointData>
        {
            public int Compare(RouteGeometryPointData x, RouteGeometryPointData y)
            {
                return x.Distance.CompareTo(y.Distance);
            }
        }

        public static readonly GeometryDistanceComparator DistanceComparator = new GeometryDistanceComparator();

        /// <summary>
        /// Index 0 (at or before the first point) returns the first altitude, and index Count (past
        /// the last point) returns the last. Otherwise the InverseLerp result over the distances of
        /// points index-1 and index is fed to Lerp over their altitudes. Example: distances
        /// 0,100,200 with altitudes 10,20,40 and distance 150 give index 2, so it blends between 20
        /// and 40. Needs at least one point.
        /// </summary>
        public static double GetAltitude(IReadOnlyList<RouteGeometryPointData> geometry, double distance)
        {
            var index = IndexOfPointForDistance(geometry, distance);
            if (index == 0)
                return geometry[0].Altitude;
            if (index == geometry.Count)
                return geometry[^1].Altitude;
            var delta = VTMath.InverseLerp(geometry[index - 1].Distance, geometry[index].Distance, distance);
            return VTMath.Lerp(geometry[index - 1].Altitude, geometry[index].Altitude, delta);
        }

        /// <summary>
        /// At or before the start it uses the first segment, past the end it returns 0, and
        /// otherwise it uses the segment ending at the found point; index 0 reads geometry[1], so
        /// at least two points are needed.
        /// </summary>
        public static double GetSlope(IReadOnlyList<RouteGeometryPointData> geometry, double distance)
        {
            var index = IndexOfPointForDistance(geometry, distance);
            if (index == 0)
                return GetSlopeAtSegment(geometry, 0);
            if (index == geometry.Count)
                return 0;
            return GetSlopeAtSegment(geometry, index - 1);
        }

        /// <summary>
        /// Rise over run between points index and index+1, where uphillSlope holds the distance
        /// difference and not a slope. A zero-length segment returns 0 instead of dividing.
        /// Example: altitude 20 to 40 over distance 100 to 200 gives 0.2. index must be below
        /// Count-1.
        /// </summary>
        public static double GetSlopeAtSegment(IReadOnlyList<RouteGeometryPointData> geometry, int index)
        {
            var point0 = geometry[index];
            var point1 = geometry[index + 1];
            var uphillSlope = point1.Distance - point0.Distance;
            
            if (Math.Abs(uphillSlope) < double.Epsilon)
                return 0;
            return (point1.Altitude - point0.Altitude) / uphillSlope;
        }

        /// <summary>
        /// NaN for an empty list; otherwise a linear scan seeded with double.MaxValue so the first
        /// point always replaces it.
        /// </summary>
        public static double MinAltitude(IReadOnlyList<RouteGeometryPointData> geometry)
        {
            if (!geometry.Any())
                return double.NaN;
            var min = double.MaxValue;
            foreach (var point in geometry)
            {
                if (point.Altitude < min)
                    min = point.Altitude;
            }

            return min;
        }

        public static double MaxAltitude(IReadOnlyList<RouteGeometryPointData> geometry)
        {
            if (!geometry.Any())
                return double.NaN;
            var max = double.MinValue;
            foreach (var point in geometry)
            {
                if (point.Altitude > max)
                    max = point.Altitude;
            }

            return max;
        }

        public enum AscendTier
        {
            Zero,
            Flat,
            Hilly,
            Mountain
        }

        /// <summary>
        /// Returns Zero when there is no altitude change. Otherwise it scales the ascent to a
        /// 100000 distance reference and picks Flat below 700, Hilly below 1500 and Mountain from
        /// there up. Example: 350 ascended over 50000 gives 350 × 2 = 700, which is Hilly. The last
        /// point's Distance is taken as the route length, and Last() throws on an empty list before
        /// the range check.
        /// </summary>
        public static AscendTier GetAscentTier(IReadOnlyList<RouteGeometryPointData> geometry, int ascendedMeters)
        {
            var minAltitude = MinAltitude(geometry);
            var maxAltitude = MaxAltitude(geometry);
            var altitudeRange = maxAltitude - minAltitude;
            var totalDistance = geometry.Last().Distance;
            
            if (altitudeRange <= 0)
            {
                return AscendTier.Zero;
            }

            var normalizedAscend = ascendedMeters * (100000 / totalDistance);
            var ascendTier = normalizedAscend switch
            {
                < 700 => AscendTier.Flat,
                < 1500 => AscendTier.Hilly,
                _ => AscendTier.Mountain
            };
            return ascendTier;
        }

        /// <summary>
        /// Samples width altitudes evenly from distance 0 to the last point. Each one is scaled to
        /// 0..1 by the altitude range, then by the tier factor and by 1 - exp(-0.05 × range).
        /// Finally every value is shifted up so the highest sample is exactly 1.
        /// </summary>
        public static float[] NormalizeGeometry(IReadOnlyList<RouteGeometryPointData> geometry, int width, int ascendedMeters)
        {
            var ascendTier = GetAscentTier(geometry, ascendedMeters);
            var mapAltitude = ascendTier switch {
                AscendTier.Zero => 0f,
                AscendTier.Flat => 0.3f,
                AscendTier.Hilly => 0.7f,
                AscendTier.Mountain => 1f,
                _ => 0f
            };
            // Keeps the first point and drops later points whose Distance is not above 0, so
            // repeated start points stay out of min/max and interpolation; the tier above still
            // used the full geometry.
            var tail = geometry.Where((t, i) => i == 0 || t.Distance > 0).ToList();
            var minAltitude = MinAltitude(tail);
            var maxAltitude = MaxAltitude(tail);
            var altitudeRange = maxAltitude - minAltitude;
            // Spacing that puts sample 0 at distance 0 and sample width-1 at the final distance,
            // so width must be above 1.
            var gap = tail.Last().Distance / (width - 1);
            var normalized = new float[width];
            float maxAltitudeFlow = 0;
            for (var x = 0; x < width; x++)
            {
                if (altitudeRange <= 0)
                {
                    normalized[x] = 0;
                    continue;
                }
                var distance = x * gap;
                var altitude = GetAltitude(tail, distance);
                // The exponential term damps small ranges: range 10 keeps about 0.39 of the
                // height, range 100 about 0.99. Example: Hilly (0.7) with range 100 yields samples
                // from 0 to roughly 0.695.
                normalized[x] = (float)((altitude - minAltitude)/ altitudeRange * mapAltitude * (1- Math.Exp(-0.05f * altitudeRange)));
                if (maxAltitudeFlow < normalized[x])
                    maxAltitudeFlow = normalized[x];
            }
            for (int i = 0; i < normalized.Length; i++)
            {
                // Lifts the profile so its peak is 1; in the Hilly example every value gains about
                // 0.305. A flat or Zero-tier profile becomes all ones.
                normalized[i] += 1 - maxAltitudeFlow;
            }
            return normalized;
        }
        
        /// <summary>
        /// Returns the index of a point with exactly this Distance, or else the first point with a
        /// larger Distance (Count when there is none), by complementing a negative BinarySearch
        /// result. Example: distances 0,100,200 and 150 give ~(-3) = 2.
        /// </summary>
        public static int IndexOfPointForDistance(IReadOnlyList<RouteGeometryPointData> geometry, double distance)
        {
            RouteGeometryPoint.Distance = distance;
            var index = geometry.ToListIfNeeded().BinarySearch(RouteGeometryPoint, DistanceComparator);
            if (index < 0)
                return ~index;
            return index;
        }
        
        /// <summary>
        /// Copies each point's latitude, longitude and altitude into a GeoPoint, and its Distance
        /// into a parallel list in the same order, then passes both lists to Load.
        /// </summary>
        public static Trajectory TrajectoryForRoute(RouteDetail route)
        {
            var traj = new Trajectory();
            var mapPoints = new List<GeoPoint>();
            var distances = new List<double>();
            foreach (var item in route.Geometry)
            {
                mapPoints.Add(new GeoPoint(item.Latitude, item.Longitude, item.Altitude));
                distances.Add(item.Distance);
            }

            traj.Load(mapPoints, distances);
            return traj;
        }
        
        /// <summary>
        /// Returns null unless isRace; a race finish sits at the route's total distance and is
        /// flagged as a lap finish.
        /// </summary>
        public static EventFinish InitEventFinishFromRoute(RouteDetail routeDetail, bool isRace = false)
        {
            if (!isRace)
                return null;
            return new EventFinish
            {
                DistanceMeters = routeDetail.RouteOverview.DistanceMeters,
                Name = I18n.Route.Get("Finish", true),
                IsLapFinish = true
            };
        }
    }
}
