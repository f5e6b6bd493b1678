using Sydenor.Backend.Training.Riders;
using PeldaRia.Maths.Spline;

namespace Sydenor.Backend.Training
{
    /// <summary>
    /// Crossing-time record derived from <see cref="RaceGapCalculator.RaceTime"/>. A hypothetical
    /// rider's time at a distance is interpolated from the band's own riders, so the rider does
    /// not need to be standing on the road. Distances before the first recorded band member have
    /// no value. Time of arrival of a first rider for a given distance
    /// </summary>
    public class FirstPassageTimeCurve
    {
        /// <summary>
        /// Except at the finish, points closer than this to the previous one are skipped, which
        /// bounds the number of spline points.
        /// </summary>
        private const double MinSampleSpacingMeters = 10f;

        private readonly LinearSpline distanceToRaceTime = new LinearSpline();

        private bool finishRecorded;

        public bool HasData => distanceToRaceTime.Count >= 2;

        public void Record(IRouteRider rider)
        {
            if (rider == null || finishRecorded || rider.RouteDistance < 0)
                return;

            var distance = rider.RouteDistance;
            // Only strictly increasing distances are kept, so the spline stays monotonic in x and
            // records the first arrival at each distance.
            if (distanceToRaceTime.Count > 0 && distance <= distanceToRaceTime.LastX)
                return;

            // The finish point is always recorded regardless of spacing, and it freezes the curve
            // until Reset.
            var atFinish = rider.IsAtFinish;
            if (!atFinish && distanceToRaceTime.Count > 0 && distance < distanceToRaceTime.LastX + MinSampleSpacingMeters)
                return;

            distanceToRaceTime.AddPoint(distance, RaceGapCalculator.RaceTime(rider));
            if (atFinish)
                finishRecorded = true;
        }

        public double? TimeAtDistance(double distance)
        {
            // Returns null for negative distances, for an empty curve, and for distances before
            // the first recorded point.
            if (distance < 0 || distanceToRaceTime.Count == 0 || distance < distanceToRaceTime.FirstX)
                return null;

            return distanceToRaceTime.Y(distance);
        }

        public void Reset()
        {
            distanceToRaceTime.Clear();
            finishRecorded = false;
        }
    }
}
