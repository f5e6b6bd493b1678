/*
 * Models one route segment, built from a segment with its efforts or from bare segment info, and
 * places a distance before, on or after it. Contract efforts become RouteSegmentEffort objects,
 * and any that throw are logged with the segment and rider ids and dropped. Neither constructor
 * leaves Efforts null.
 */
using SoldeTia.Bff.Model.Response;
using NLog;
using PeldaRia.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using ContractRouteSegmentType = SoldeTia.Bff.Model.Response.RouteSegmentType;

namespace Sydenor.Backend.Route.RouteSegments.Model
{
    public class RouteSegment
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        public string Id { get; }
        public string Name { get; }
        public ContractRouteSegmentType Type { get; }
        public double StartPointDistanceMeters { get; }
        public double EndPointDistanceMeters { get; }
        public double DistanceMeters { get; }
        public double ElevationMeters { get; }
        public double AverageGrade { get; }
        public string ClimbCategory { get; }
        /// <summary>
        /// Unlike the other properties it has a setter, so the list can be replaced after
        /// construction.
        /// </summary>
        public List<RouteSegmentEffort> Efforts { get; set; }

        /// <summary>
        /// Requires container and container.Segment to be non-null. Id is set before the efforts
        /// are built so the warning below can include it.
        /// </summary>
        public RouteSegment(RouteSegmentContractData container)
        {
            Id = container.Segment.Id;
            Name = container.Segment.Name;
            Type = container.Segment.Type;
            StartPointDistanceMeters = container.Segment.StartPointDistanceMeters;
            EndPointDistanceMeters = container.Segment.EndPointDistanceMeters;
            DistanceMeters = container.Segment.DistanceMeters;
            ElevationMeters = container.Segment.ElevationMeters;
            AverageGrade = container.Segment.AverageGrade;
            ClimbCategory = container.Segment.ClimbCategory;
            // A null Efforts collection gives an empty list. If the second of three efforts
            // throws, for example because it is null and RouteSegmentEffort rejects it, the result
            // holds the first and third in their original order.
            Efforts = container.Efforts?
                .Select(effort =>
                {
                    try
                    {
                        return new RouteSegmentEffort(effort);
                    }
                    catch (Exception ex)
                    {
                        // effort itself may be null here, so the rider id is read with
                        // null-conditional access and logged as null in that case.
                        Log.Warn(
                            "Failed to create RouteSegmentEffort from contract data. SegmentId={0}, UserId={1}, Exception: {2}",
                            Id, effort?.User?.FirebaseUid, ex);
                        return null;
                    }
                })
                .Where(effort => effort != null)
                .ToList() ?? new List<RouteSegmentEffort>();
        }

        public RouteSegment(RouteSegmentInfoContractData data)
        {
            Id = data.Id;
            Name = data.Name;
            Type = data.Type;
            StartPointDistanceMeters = data.StartPointDistanceMeters;
            EndPointDistanceMeters = data.EndPointDistanceMeters;
            DistanceMeters = data.DistanceMeters;
            ElevationMeters = data.ElevationMeters;
            AverageGrade = data.AverageGrade;
            ClimbCategory = data.ClimbCategory;
            Efforts = new List<RouteSegmentEffort>();
        }

        /// <summary>
        /// Both bounds count as off the segment. With start 1000 and end 1500, distance 1000
        /// returns -1, 1200 returns 0 and 1500 returns 1. If start is not below end, 0 is never
        /// returned.
        /// </summary>
        public int GetPosition(double distance)
        {
            // Position -1: The rider is at the left, i.e. not arrived in the segment yet.
            if (distance <= StartPointDistanceMeters)
            {
                return -1;
            }

            // Position 1 : Riders finished this segment already
            if (distance >= EndPointDistanceMeters)
            {
                return 1;
            }

            // Position 0 : Riders on the segment
            return 0;
        }
    }
}
