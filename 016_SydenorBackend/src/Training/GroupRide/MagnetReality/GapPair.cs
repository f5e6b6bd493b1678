/*
 * Pairs a route distance with a training time, built from raw values or from a rider's
 * RouteDistance and TrainingTime; only Time can change afterwards.
 */
using JetBrains.Annotations;
using Sydenor.Backend.Training.Riders;

namespace Sydenor.Backend.Training.GroupRide.MagnetReality
{
    internal class GapPair
    {
        public double Dist { get; }
        public double Time { get; set; }

        public GapPair(double dist, double time)
        {
            Dist = dist;
            Time = time;
        }

        public GapPair(IRouteRider rider) : this(rider.RouteDistance, rider.TrainingTime)
        {
        }

        public override string ToString()
        {
            // Distance prints without decimals and time with one, so 1234.6 m at 42.37 s gives
            // [1235;42.4].
            return $"[{Dist:F0};{Time:F1}]";
        }
    }

    internal static class GapPairExtension
    {
        /// <summary>
        /// A null pair reads as zero.
        /// </summary>
        public static double DistOrZero(this GapPair pair)
        {
            return pair?.Dist ?? 0;
        }

        public static double TimeOrZero(this GapPair pair)
        {
            return pair?.Time ?? 0;
        }
    }
}
