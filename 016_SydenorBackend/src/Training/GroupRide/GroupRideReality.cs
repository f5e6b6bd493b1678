/*
 * Holds a group ride's time gap, force reduction coefficient and gap-estimated flag, all fixed at
 * construction. RealityLevel turns the coefficient into a truncated percentage, so 0.755 gives 75.
 */
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Training.GroupRide.MagnetReality;
using Sydenor.Backend.Training.Riders;
using PeldaRia.GeoMaths;

namespace Sydenor.Backend.Training.GroupRide
{
    public class GroupRideReality
    {
        public GroupRideReality(
            double timeGap, 
            double forceReductionCoefficient, 
            bool gapEstimated)
        {
            TimeGap = timeGap;
            ForceReductionCoefficient = forceReductionCoefficient;
            GapEstimated = gapEstimated;
        }

        public static GroupRideReality CreateDefault()
        {
            // No gap, coefficient 1.0 (RealityLevel 100), gap marked estimated.
            return new GroupRideReality(0.0, 1.0, true);
        }

        public double ForceReductionCoefficient { get; }
        public double TimeGap { get; }
        public bool GapEstimated { get; }
        public int RealityLevel => (int)(100 * ForceReductionCoefficient);
    }
}
