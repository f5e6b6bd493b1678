/*
 * Decides which animated stages a progress report shows, and in what order, by inspecting the
 * sections of a report view model. GetStages checks career, challenges, weekly quests, all-time
 * record, achievements and training status in that fixed order. It appends a stage only when that
 * section shows progress or content, so the list order is the playback order. The all-time record
 * and weekly-quest rules are public, so other code can pick the same record or quest the stage was
 * built for.
 */
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.PersonalRecords.Model;
using Sydenor.Backend.ProgressReport.Model;

namespace Sydenor.Backend.ProgressReport
{
    public static class ProgressReportAnimatedPlanner
    {
        public static IReadOnlyList<ProgressReportAnimatedStage> GetStages(
            ProgressReportViewModel viewModel)
        {
            var stages = new List<ProgressReportAnimatedStage>();
            // A null model yields an empty list rather than an exception, so callers can iterate
            // the result without a check.
            if (viewModel == null)
            {
                return stages;
            }

            if (HasCareerProgress(viewModel.Career))
            {
                stages.Add(ProgressReportAnimatedStage.Career);
            }

            if (viewModel.Challenges?.HasProgressInRide == true)
            {
                stages.Add(ProgressReportAnimatedStage.Challenges);
            }

            if (HasWeeklyQuestProgress(viewModel.WeeklyQuests))
            {
                stages.Add(ProgressReportAnimatedStage.WeeklyQuests);
            }

            // The all-time record stage comes before the general achievements stage, and both can
            // be added for the same achievements model.
            if (GetAllTimeRecord(viewModel.Achievements) != null)
            {
                stages.Add(ProgressReportAnimatedStage.AllTimeRecord);
            }

            if (viewModel.Achievements?.HasAny == true)
            {
                stages.Add(ProgressReportAnimatedStage.Achievements);
            }

            if (viewModel.TrainingInsights?.HasTrainingStatus == true)
            {
                stages.Add(ProgressReportAnimatedStage.TrainingStatus);
            }

            return stages;
        }

        public static PersonalRecordItem GetAllTimeRecord(
            ProgressReportAchievementsViewModel achievements)
        {
            // Null achievements and HasPersonalRecords false both return null. Otherwise the first
            // record with the AllTime period is returned, or null if none has it.
            if (achievements?.HasPersonalRecords != true)
            {
                return null;
            }

            return achievements.PersonalRecords
                .FirstOrDefault(x => x.Period == PersonalRecordPeriod.AllTime);
        }

        public static bool HasProgressInRide(ProgressReportWeeklyQuestViewModel quest)
        {
            // The quest must be non-null. It counts only if it gained value in this ride and was
            // below target before it. Example: progress 10, gained 4, target 8 gives 6 < 8, so
            // true. Progress 12, gained 4 gives 8 < 8, so false, because it was already complete.
            // A null gain reads as 0 and fails at once.
            return quest.ValueGained.GetValueOrDefault() > 0f &&
                   quest.ValueProgress - quest.ValueGained < quest.TargetValue;
        }

        private static bool HasCareerProgress(ProgressReportCareerViewModel career)
        {
            // Requires a current level and positive experience gained. A career already in the
            // last level counts only when LevelsReached has more than one entry, e.g. two.
            return career?.CurrentLevel != null &&
                   career.ExperienceGained.GetValueOrDefault() > 0 &&
                   (!career.IsInLastLevel || career.LevelsReached.Count > 1);
        }

        private static bool HasWeeklyQuestProgress(ProgressReportWeeklyQuestsViewModel weeklyQuests)
        {
            // Quests is read only after HasQuests is true, and one quest meeting HasProgressInRide
            // is enough.
            return weeklyQuests?.HasQuests == true &&
                   weeklyQuests.Quests.Any(HasProgressInRide);
        }
    }
}
