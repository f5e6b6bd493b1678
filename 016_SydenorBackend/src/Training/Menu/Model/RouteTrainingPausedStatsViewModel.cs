/*
 * Computes paused-screen route progress from the route overview and the main rider's position:
 * distance and climb still ahead, the percent of the route covered, and coins earned versus coins
 * still available. Every weekly goal except workout count goes to the base class.
 */
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Career;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.WeeklyGoal;
using Sydenor.Backend.WeeklyGoal.Model;
using PeldaRia.Utils.Units;

namespace Sydenor.Backend.Training.Menu.Model
{
    public class RouteTrainingPausedStatsViewModel : TrainingPausedStatsViewModel
    {
        public RouteDetail Route { get; }

        public double RiderClimb { get; }

        public double RiderDistance { get; }

        public double RemainingDistance { get; }

        public double RemainingClimb { get; }

        public float PercentDistanceDone { get; }

        public int CoinsGained { get; }

        public int CoinsToGain { get; }

        public RouteTrainingPausedStatsViewModel(RouteTraining training, CareerManager careerManager,
            WeeklyGoalManager weeklyGoalsManager, UnitSystem unitSystem) :
            base(training.MainRider, training.MainRider.CareerSession, careerManager,
                GetRouteWeeklyGoals(weeklyGoalsManager), unitSystem)
        {
            Route = training.RouteData;
            // The position along the route, which every remaining-distance figure below uses;
            // RiderDistance is read from a separate rider property.
            RiderCurrentPosition = training.MainRider.RouteDistance;
            RiderDistance = training.MainRider.Distance;
            RiderClimb = training.MainRider.Climb;

            RemainingDistance = Route.RouteOverview.DistanceMeters - RiderCurrentPosition;
            // Climb still ahead is the route's total ascent minus the ascent the route profile
            // gives up to the current position.
            RemainingClimb = Route.RouteOverview.AscendedMeters -
                             training.MainRider.Route.GetClimb(RiderCurrentPosition);

            // Guarded against a zero-length route. For example, 5000 m of 20000 m gives 0.25 as a
            // float, and times 100 that is 25.
            PercentDistanceDone = Route.RouteOverview.DistanceMeters > 0.0
                ? (float)(RiderCurrentPosition / Route.RouteOverview.DistanceMeters) * 100.0f
                : 0f;

            TrainingTitle = training.RouteData.RouteOverview.Name;

            // Coins
            var coinsForCompletion = Route.RouteOverview.CoinsForCompletion;
            // Coins scale linearly with distance and the int cast truncates them. For example, 100
            // coins over 20000 m with 5000 m of activity distance gives 25 gained; 15000 m
            // remaining gives 75 to gain.
            CoinsGained =
                (int)(coinsForCompletion / Route.RouteOverview.DistanceMeters * training.MainRider.ActivityDistance);
            CoinsToGain = (int)(coinsForCompletion / Route.RouteOverview.DistanceMeters * RemainingDistance);
        }

        /// <summary>
        /// Keeps every goal type except workout count, and passes null through when the manager or
        /// its list is null.
        /// </summary>
        private static IEnumerable<WeeklyGoalData> GetRouteWeeklyGoals(WeeklyGoalManager manager)
        {
            if (manager == null) return null;
            var weeklyGoals = manager.GetWeeklyGoals();
            return weeklyGoals?.Where(wg => wg.GoalType != SoldeTia.Bff.Model.Response.GoalType.WorkoutCount).ToList();
        }
    }
}
