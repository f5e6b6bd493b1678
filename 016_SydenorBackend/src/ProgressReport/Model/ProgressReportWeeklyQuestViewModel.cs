using System.Collections.Generic;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.WeeklyGoal.Model;

namespace Sydenor.Backend.ProgressReport.Model
{
    /// <summary>
    /// One weekly quest; after a ride its progress includes what the ride added.
    /// </summary>
    public class ProgressReportWeeklyQuestViewModel
    {
        public string Title { get; }
        public GoalType GoalType { get; }
        public float TargetValue { get; }
        public float ValueProgress { get; }
        /// <summary>
        /// Null when the quest is not shown after a ride.
        /// </summary>
        public float? ValueGained { get; }
        public int CoinsForCompletion { get; }
        /// <summary>
        /// Completed on the server, or brought to its target by the progress shown.
        /// </summary>
        public bool IsCompleted { get; }

        /// <summary>
        /// With activities, the ride's distance, elevation or completed workouts, by the quest's
        /// type, are added to the progress from before the ride. Example: 40 km of a 100 km quest
        /// and a 25 km ride give 65 km, 25 of them gained.
        /// </summary>
        public ProgressReportWeeklyQuestViewModel(WeeklyGoalData quest, IReadOnlyList<ProgressReportActivity> activities = null)
        {
            Title = quest.Title;
            GoalType = quest.GoalType;
            TargetValue = quest.TargetValue;
            CoinsForCompletion = quest.CoinsForCompletion;

            if (activities != null)
            {
                ValueGained = (float)quest.GetRideIncrement(activities.DistanceMeters(),
                    activities.ElevationGainMeters(), activities.CompletedWorkoutCount());
            }

            ValueProgress = quest.ValueProgress + (ValueGained ?? 0f);
            IsCompleted = quest.IsComplete() || ValueProgress >= TargetValue;
        }
    }
}
