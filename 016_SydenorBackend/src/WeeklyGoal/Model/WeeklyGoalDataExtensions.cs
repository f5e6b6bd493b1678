/*
 * Helpers that derive completion, progress counts, button text and per-ride increments from weekly
 * goals. Completion always means a CompletedAt later than DateTime.MinValue.
 */
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Translation;
using PeldaRia.Utils;
using System.Collections.Generic;
using System.Linq;

namespace Sydenor.Backend.WeeklyGoal.Model
{
    public static class WeeklyGoalDataExtensions
    {
        public static bool IsComplete(this WeeklyGoalData weeklyGoal)
        {
            return weeklyGoal.CompletedAt > System.DateTime.MinValue;
        }

        public static (int Completed, int Total) GetWeeklyGoalsProgress(this IList<WeeklyGoalData> weeklyGoals)
        {
            // A null or empty list gives (0, 0), so callers need no null check; otherwise three
            // goals with one completed give (1, 3).
            if (weeklyGoals.IsNullOrEmpty())
            {
                return (0, 0);
            }

            var total = weeklyGoals.Count;
            var completed = weeklyGoals.Count(wg => wg.IsComplete());

            return (completed, total);
        }

        public static string GetCtaButtonText(this WeeklyGoalData weeklyGoal)
        {
            // Goal types without their own translation key, including unknown values, fall back to
            // the default start label.
            switch (weeklyGoal.GoalType)
            {
                case GoalType.DISTANCE:
                    return I18n.Get("WeeklyGoalsStartDistance");

                case GoalType.ELEVATION:
                    return I18n.Get("WeeklyGoalsStartElevation");

                case GoalType.WORKOUT:
                    return I18n.Get("WeeklyGoalsStartWorkout");

                default:
                    return I18n.Get("WeeklyGoalsStartDefault");
            }
        }

        /// <summary>
        /// Picks the ride figure that advances this goal: metres for distance and elevation goals,
        /// the workout count for workout goals, and 0 for any other type.
        /// </summary>
        public static double GetRideIncrement(this WeeklyGoalData weeklyGoal, double distanceMeters, double elevationMeters, int completedWorkouts)
        {
            switch (weeklyGoal.GoalType)
            {
                case GoalType.DISTANCE:
                    return distanceMeters;

                case GoalType.ELEVATION:
                    return elevationMeters;

                case GoalType.WORKOUT:
                    return completedWorkouts;

                default:
                    return 0;
            }
        }

        public static int GetClaimableGoalCount(this List<WeeklyGoalData> weeklyGoals)
        {
            if (weeklyGoals.IsNullOrEmpty())
            {
                return 0;
            }

            // Counts goals that are claimable but not yet complete; a goal with CompletedAt set is
            // left out even when flagged claimable.
            return weeklyGoals.Count(wg => wg.IsClaimable && !wg.IsComplete());
        }

        public static bool AllComplete(this (List<WeeklyGoalData> Goals, AllGoalsRewardData Reward) data)
        {
            // An empty goal list passes this check because All is true on an empty sequence, so
            // only the reward then decides.
            var goalsComplete = data.Goals.All(wg => wg.IsComplete());
            var rewardComplete = data.Reward.CompletedAt > System.DateTime.MinValue;

            return goalsComplete && rewardComplete;
        }
    }
}
