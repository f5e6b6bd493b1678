/*
 * Splits riders on a route into clusters by route distance. Cluster drops excluded and finished
 * riders, then ClusterRecursive divides the remaining run at its largest gap if that exceeds
 * MaxRidersGap, otherwise at the midpoint distance if its span exceeds MaxClusterSize, and
 * otherwise emits it as one RidersCluster. The distance arithmetic assumes riders are ordered from
 * largest to smallest RouteDistance, leader first.
 */
using System;
using System.Collections.Generic;
using Sydenor.Backend.Training.Riders;

namespace Sydenor.Backend.Training
{
    public class RidersClustering
    {
        private readonly List<IRouteRider> localRiders = new List<IRouteRider>();
        private double maxRidersGap;
        private double maxClusterSize;

        public RidersClustering(double maxRidersGap, double maxClusterSize)
        {
            this.maxRidersGap = maxRidersGap;
            this.maxClusterSize = maxClusterSize;
        }

        public double MaxRidersGap
        {
            get => maxRidersGap;
            set => maxRidersGap = value;
        }

        public double MaxClusterSize
        {
            get => maxClusterSize;
            set => maxClusterSize = value;
        }

        /// <summary>
        /// The caller's output list is cleared and refilled; localRiders is a buffer reused across
        /// calls.
        /// </summary>
        public void Cluster(List<IRouteRider> riders, HashSet<int> excludedRiders, List<RidersCluster> clusters)
        {
            localRiders.Clear();
            foreach (var rider in riders)
            {
                if(!excludedRiders.Contains(rider.Id) && !rider.IsAtFinish)
                    localRiders.Add(rider);
            }

            clusters.Clear();
            ClusterRecursive(localRiders, 0, localRiders.Count, clusters);
        }

        /// <summary>
        /// With MaxRidersGap 50, distances 500, 490, 400, 395 have their largest gap, 90, before
        /// 400, giving clusters [500, 490] and [400, 395] if each span fits MaxClusterSize. The
        /// front rider at start becomes FirstRider.
        /// </summary>
        private void ClusterRecursive(List<IRouteRider> riders, int start, int length, List<RidersCluster> clusters)
        {
            if (length <= 0)
                return;
            
            if (length == 1)
            {
                clusters.Add(new RidersCluster(riders[start]));
                return;
            }
            
            var end = start + length - 1;
            var clusterSize = riders[start].RouteDistance - riders[end].RouteDistance;

            var maxGap = FindMaxGap(riders, start, length, out int maxGapIndex);
            if (maxGap > maxRidersGap)
            {
                ClusterRecursive(riders, start, maxGapIndex - start, clusters);
                ClusterRecursive(riders, maxGapIndex, end - maxGapIndex + 1, clusters);
            }
            else if (clusterSize > maxClusterSize)
            {
                var midIndex = FindMidIndex(riders, start, end);
                ClusterRecursive(riders, start, midIndex - start, clusters);
                ClusterRecursive(riders, midIndex, end - midIndex + 1, clusters);
            }
            else
            {
                clusters.Add(new RidersCluster(length, riders[end].RouteDistance, riders[start].RouteDistance, riders[start]));
            }
        }

        /// <summary>
        /// Returns the first index after start whose distance falls below the midpoint, or end, so
        /// both halves keep at least one rider. For 100, 90, 20, 0 the midpoint is 50 and the split
        /// is at index 2.
        /// </summary>
        private static int FindMidIndex(List<IRouteRider> riders, int start, int end)
        {
            var midValue = (riders[start].RouteDistance + riders[end].RouteDistance) / 2;
            for (var i = start + 1; i < end; i++)
            {
                if (riders[i].RouteDistance < midValue)
                    return i;
            }

            return end;
        }

        /// <summary>
        /// The returned index is the rider just behind the gap, so it starts the second half; on
        /// equal gaps the earliest one wins.
        /// </summary>
        private static double FindMaxGap(List<IRouteRider> riders, int start, int length, out int index)
        {
            var maxGap = double.MinValue;
            var maxGapIndex = -1;

            for (var i = start + 1; i < start + length; i++)
            {
                var gap = riders[i - 1].RouteDistance - riders[i].RouteDistance;
                if (gap > maxGap)
                {
                    maxGap = gap;
                    maxGapIndex = i;
                }
            }

            index = maxGapIndex;
            return maxGap;
        }
    }
}
