/*
 * Turns either a weekly goal or a career achievement into a display item with a title, an image, a
 * "current / target unit" progress text and a progress ratio. All weekly goals share one icon path
 * built from the configured CDN base. Achievements use their badge image, or null when they have
 * no badge.
 */
using System;
using System.Linq;
using Sydenor.Backend.Achievement;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Utils;
using Sydenor.Backend.WeeklyGoal.Model;
using PeldaRia.Utils.Units;

namespace Sydenor.Backend.Training.Menu.Model
{
    public class TrainingPausedStatsAchievableViewModel
    {
        private static readonly string WeeklyGoalsImage = $"{AppConfig.Services.CdnUrl}/weekly-goals/weekly-goals-icon.png";

        public string Title { get; }
        public string ImageUrl { get; }
        public string ProgressText { get; }
        public double Progress { get; }

        public TrainingPausedStatsAchievableViewModel(WeeklyGoalData weeklyGoal, double currentValue, UnitSystem unitSystem)
        {
            Title = weeklyGoal.Title;
            ImageUrl = WeeklyGoalsImage;

            // Distance and elevation are formatted in the chosen unit system, and the unit is
            // dropped from the current value so it appears once, after the target. Any goal type
            // not listed throws ArgumentOutOfRangeException.
            switch (weeklyGoal.GoalType)
            {
                case SoldeTia.Bff.Model.Response.GoalType.Distance:
                    var (currentDistance, _) = Units.FormatDistanceParts(currentValue, unitSystem);
                    var (targetDistance, distanceUnit) = Units.FormatDistanceParts(weeklyGoal.TargetValue, unitSystem);
                    ProgressText = $"{currentDistance} / {targetDistance} {distanceUnit}";
                    break;
                case SoldeTia.Bff.Model.Response.GoalType.Elevation:
                    var (currentClimb, _) = Units.FormatClimbParts(currentValue, unitSystem);
                    var (targetClimb, climbUnit) = Units.FormatClimbParts(weeklyGoal.TargetValue, unitSystem);
                    ProgressText = $"{currentClimb} / {targetClimb} {climbUnit}";
                    break;
                case SoldeTia.Bff.Model.Response.GoalType.WorkoutCount:
                    // Workout counts are shown rounded to whole numbers without a unit.
                    ProgressText = $"{currentValue:0} / {weeklyGoal.TargetValue:0}";
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // A raw ratio with no clamping: 12 against a target of 50 gives 0.24, and passing the
            // target gives more than 1.
            Progress = currentValue / weeklyGoal.TargetValue;
        }

        public TrainingPausedStatsAchievableViewModel(CareerAchievementData achievement, UnitSystem unitSystem)
        {
            Title = achievement.Title;
            ImageUrl = achievement.Badge?.Url;

            // The text shows the sum over all goal definitions, while Progress below uses only the
            // first goal's progress and definition. For example, definitions of 10 and 20 show a
            // total of 30.
            var totalValue = achievement.GoalsDefinitions.Sum(g => g.Value);
            var currentProgress = achievement.GetCurrent();
            
            var (currentStr, totalStr, unitStr)= achievement.Type.GetAchievementProgressStrings(currentProgress, totalValue, unitSystem);

            ProgressText = $"{currentStr} / {totalStr} {unitStr}";
            Progress = achievement.GoalsProgress[0].Value / achievement.GoalsDefinitions[0].Value;
        }
    }
}
