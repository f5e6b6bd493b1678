using System;
using System.Collections.Generic;
using PeldaRia.Maths;

namespace PeldaRia.GeoMaths
{
    /// <summary>
    /// The path a rider follows: geographic points, each with its distance in metres from the
    /// start, read by distance along the path. Distances must ascend.
    /// </summary>
    public class Trajectory
    {
        private GeoPoint[] points = Array.Empty<GeoPoint>();
        private double[] distances = Array.Empty<double>();
        // Ascent (sum of the rises only) from the start up to each point.
        private double[] climbs = Array.Empty<double>();

        /// <summary>
        /// Distance of the last point, 0 before Load.
        /// </summary>
        public double Length { get; private set; }

        /// <summary>
        /// Slope (rise over run) at each whole metre from 0 to Length, index = metres.
        /// </summary>
        public double[] SlopeDataByDistance { get; private set; } = Array.Empty<double>();

        public void Load(IReadOnlyList<GeoPoint> geoPoints, IReadOnlyList<double> pointDistances)
        {
            if (geoPoints.Count != pointDistances.Count)
                throw new ArgumentException("Every point needs its distance.");

            points = new GeoPoint[geoPoints.Count];
            distances = new double[geoPoints.Count];
            climbs = new double[geoPoints.Count];
            for (var i = 0; i < geoPoints.Count; i++)
            {
                points[i] = geoPoints[i];
                distances[i] = pointDistances[i];
                if (i > 0)
                    climbs[i] = climbs[i - 1] + Math.Max(0, points[i].Altitude - points[i - 1].Altitude);
            }

            Length = distances.Length > 0 ? distances[distances.Length - 1] : 0;

            var slopes = new double[distances.Length > 0 ? (int)Math.Floor(Length) + 1 : 0];
            for (var metre = 0; metre < slopes.Length; metre++)
                slopes[metre] = GetSlope(metre);
            SlopeDataByDistance = slopes;
        }

        /// <summary>
        /// Rise over run of the segment holding distance; before the start the first segment's,
        /// past the end 0.
        /// </summary>
        public double GetSlope(double distance)
        {
            if (points.Length < 2)
                return 0;
            var index = IndexOfPointAfter(distance);
            if (index == 0)
                return GetSegmentSlope(0);
            if (index == points.Length)
                return 0;
            return GetSegmentSlope(index - 1);
        }

        /// <summary>
        /// Slope looked up at the nearest whole metre, for riders updated often.
        /// </summary>
        public double GetSlopeFast(double distance)
        {
            if (SlopeDataByDistance.Length == 0)
                return 0;
            var metre = (int)Math.Round(distance);
            if (metre < 0)
                metre = 0;
            if (metre >= SlopeDataByDistance.Length)
                return 0;
            return SlopeDataByDistance[metre];
        }

        /// <summary>
        /// Altitude interpolated between the points around distance, clamped at the ends.
        /// </summary>
        public double GetElevation(double distance)
        {
            return Interpolate(distance, p => p.Altitude, double.NaN);
        }

        /// <summary>
        /// Latitude (x) and longitude (y) interpolated between the points around distance,
        /// clamped at the ends.
        /// </summary>
        public Vector2d GetLatLon(double distance)
        {
            return new Vector2d(
                Interpolate(distance, p => p.Latitude, double.NaN),
                Interpolate(distance, p => p.Longitude, double.NaN));
        }

        /// <summary>
        /// Metres climbed from the start up to distance (descents do not count).
        /// </summary>
        public double GetClimb(double distance)
        {
            if (points.Length == 0)
                return 0;
            var index = IndexOfPointAfter(distance);
            if (index == 0)
                return 0;
            if (index == points.Length)
                return climbs[points.Length - 1];
            var rise = points[index].Altitude - points[index - 1].Altitude;
            if (rise <= 0)
                return climbs[index - 1];
            var t = VTMath.InverseLerp(distances[index - 1], distances[index], distance);
            return climbs[index - 1] + rise * t;
        }

        /// <summary>
        /// Metres climbed going from one distance to a further one.
        /// </summary>
        public double GetClimbBetween(double fromDistance, double toDistance)
        {
            return GetClimb(toDistance) - GetClimb(fromDistance);
        }

        private double GetSegmentSlope(int index)
        {
            var run = distances[index + 1] - distances[index];
            // Two points at the same distance count as flat.
            if (Math.Abs(run) < double.Epsilon)
                return 0;
            return (points[index + 1].Altitude - points[index].Altitude) / run;
        }

        private double Interpolate(double distance, Func<GeoPoint, double> value, double empty)
        {
            if (points.Length == 0)
                return empty;
            var index = IndexOfPointAfter(distance);
            if (index == 0)
                return value(points[0]);
            if (index == points.Length)
                return value(points[points.Length - 1]);
            var t = VTMath.InverseLerp(distances[index - 1], distances[index], distance);
            return VTMath.Lerp(value(points[index - 1]), value(points[index]), t);
        }

        // Index of the point at distance or of the first one further along, from 0 up to Count.
        private int IndexOfPointAfter(double distance)
        {
            var index = Array.BinarySearch(distances, distance);
            return index < 0 ? ~index : index;
        }
    }
}
