using Sydenor.Backend.Training.Riders;

namespace Sydenor.Backend.Training {
    /// <summary>
    /// Pure helpers for race leaderboard time gaps.
    /// Time to cover remaining distance: <c>remainingDistance / estimatedPaceAtDistance</c>
    /// where pace uses <c>travelledDistance / raceTime</c> (race time = <see cref="IRider.TrainingTime"/> + <see cref="IRider.StartTimeOffset"/>).
    /// </summary>
    public static class RaceGapCalculator {
        /// <param name="minLeaderSpeed">
        /// Guard against spiky/near-zero pace implying absurd remaining time.
        /// Units: distance per second (meters/second).
        /// </param>
        public static double? EstimateSecondsBehindLeader(
            IRouteRider rider,
            IRouteRider leader,
            double minLeaderSpeed) {
            if (rider == null || leader == null || ReferenceEquals(rider, leader)) {
                return null;
            }

            var remainingDistance = leader.RouteDistance - rider.RouteDistance;
            var raceTime = RaceTime(leader);
            // Returns null when the rider is level with or ahead of the leader, or before race
            // time has started.
            if (remainingDistance <= 0 || raceTime <= 0) {
                return null;
            }

            // Pace is the leader's average over the whole race so far, e.g. 6000 m in 1200 s gives
            // 5 m/s, so a 500 m gap gives 100 s.
            var speed = leader.RouteDistance / raceTime;
            if (speed < minLeaderSpeed) {
                return null;
            }

            return remainingDistance / speed;
        }
        
        public static double RaceTime(IRider rider) => rider.TrainingTime + rider.StartTimeOffset;

        public static double? SecondsBehindFront(IRouteRider rider, double? frontRaceTimeAtRiderDistance) {
            if (rider == null || frontRaceTimeAtRiderDistance == null) {
                return null;
            }

            var gap = RaceTime(rider) - frontRaceTimeAtRiderDistance.Value;
            // Returns null rather than zero or a negative value when the rider is not behind the
            // front.
            return gap > 0 ? gap : null;
        }

        public static double? FinishClockSeconds(IRouteRider rider, double? winnerFinishTime) {
            if (rider == null || winnerFinishTime == null) {
                return null;
            }

            // FinishTime at double.MaxValue means no recorded finish, so the current race time is
            // used instead.
            var riderFinish = rider.IsAtFinish && rider.FinishTime < double.MaxValue
                ? rider.FinishTime
                : RaceTime(rider);
            var gap = riderFinish - winnerFinishTime.Value;
            return gap >= 0 ? gap : null;
        }
    }
}
