/*
 * Builds the paused-screen stats for a slope-control workout. Like the power-control variant, it
 * passes only workout-count weekly goals to the base class, but it records the rider's climb
 * instead of burned energy. Distance serves as the position, and the title is a localized
 * upper-case label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Career;
using Sydenor.Backend.Training.FreeRide;
using Sydenor.Backend.Translation;
using Sydenor.Backend.WeeklyGoal;
using Sydenor.Backend.WeeklyGoal.Model;
using PeldaRia.Utils.Units;

namespace Sydenor.Backend.Training.Menu.Model
{
    public class SlopeControlWorkoutTrainingPausedStatsViewModel : TrainingPausedStatsViewModel
    {
        public double RiderClimb { get; }

        public SlopeControlWorkoutTrainingPausedStatsViewModel(FreeRideTraining training, CareerManager careerManager, WeeklyGoalManager weeklyGoalsManager, UnitSystem unitSystem) :
            base(training.MainRider, training.MainRider.CareerSession, careerManager, GetWorkoutWeeklyGoals(weeklyGoalsManager), unitSystem)
        {
            RiderCurrentPosition = training.MainRider.Distance;
            RiderClimb = training.MainRider.Climb;
            TrainingTitle = I18n.Get("SlopeControlWorkoutModeLabel").ToUpper();
        }

        /// <summary>
        /// Static because it runs in the base constructor call. Returns null when the manager or
        /// its goals are null, else only workout-count goals.
        /// </summary>
        private static IEnumerable<WeeklyGoalData> GetWorkoutWeeklyGoals(WeeklyGoalManager manager)
        {
            if (manager == null) return null;
            var weeklyGoals = manager.GetWeeklyGoals();
            return weeklyGoals?.Where(wg => wg.GoalType == SoldeTia.Bff.Model.Response.GoalType.WorkoutCount).ToList();
        }
    }
}
