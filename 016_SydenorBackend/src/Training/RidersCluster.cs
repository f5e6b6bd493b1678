/*
 * Describes one group of riders by count, the span of route distances it covers and its front
 * rider; the single-rider constructor yields a zero-size cluster centered on that rider. For
 * bounds 100 and 160, ClusterSize is 60 and CenterDistance 130.
 */
using Sydenor.Backend.Training.Riders;

namespace Sydenor.Backend.Training
{
    public class RidersCluster
    {
        public RidersCluster(int count, double minDistance, double maxDistance, IRouteRider firstRider)
        {
            RidersCount = count;
            MinDistance = minDistance;
            MaxDistance = maxDistance;

            ClusterSize = MaxDistance - MinDistance;
            CenterDistance = MinDistance + ClusterSize / 2;
            FirstRider = firstRider;
        }

        public RidersCluster(IRouteRider rider) : this(1, rider.RouteDistance, rider.RouteDistance, rider)
        {
        }

        public int      RidersCount    { get; }
        public double   ClusterSize    { get; }
        public double   MinDistance    { get; }
        public double   MaxDistance    { get; }
        public double   CenterDistance { get; }
        public IRouteRider FirstRider    { get; } 
    }
}
