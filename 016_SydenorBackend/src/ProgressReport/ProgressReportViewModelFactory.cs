/*
 * Turns user progress and a ride's collected activities into progress report view models. An
 * after-ride report needs a long enough activity and progress before the ride that includes career
 * and challenges. Experience after the ride is the experience before plus the experience gained,
 * and from it the levels crossed and the next level are derived. The comp app promo variant comes
 * from a feature flag and is passed on as a delegate, so the flag is read only when that delegate
 * is invoked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Career;
using Sydenor.Backend.Career.Model;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.ProgressReport.Model;

namespace Sydenor.Backend.ProgressReport
{
    public class ProgressReportViewModelFactory
    {
        /// <summary>
        /// The flag is compared case-insensitively. Any other value, including a missing one,
        /// selects TrainingLoadPreview.
        /// </summary>
        private const string LockedTrainingInsightsVariant = "locked-training-insights";

        private readonly CareerManager careerManager;
        private readonly Func<bool> isCompAppConnected;
        private readonly IFeatureFlagManager featureFlagManager;

        public ProgressReportViewModelFactory(CareerManager careerManager, Func<bool> isCompAppConnected,
            IFeatureFlagManager featureFlagManager)
        {
            this.careerManager = careerManager ?? throw new ArgumentNullException(nameof(careerManager));
            this.isCompAppConnected = isCompAppConnected ?? throw new ArgumentNullException(nameof(isCompAppConnected));
            this.featureFlagManager = featureFlagManager ?? throw new ArgumentNullException(nameof(featureFlagManager));
        }

        public ProgressReportViewModel CreateAfterRide(UserProgressContractData progressBefore,
            IReadOnlyList<ProgressReportActivity> activities)
        {
            // Returns null, meaning no report, when no activity is long enough or the progress
            // before lacks career or challenges.
            if (!activities.HasLongEnoughActivity() || progressBefore?.Career == null || progressBefore.Challenges == null)
                return null;

            var experienceGained = activities.ExperienceGained();
            // Example: 1200 experience before and 300 gained gives 1500 after.
            var experienceAfter = progressBefore.Career.Experience + experienceGained;

            var career = new ProgressReportCareerViewModel(
                levelsReached: GetLevelsReached(progressBefore.Career.Experience, experienceAfter),
                nextLevel: careerManager.GetNextLevelByExperienceViewModel(experienceAfter),
                experienceOverall: experienceAfter,
                experienceGained: experienceGained);

            return ProgressReportViewModel.CreateAfterRide(progressBefore, activities, career,
                isCompAppConnected.Invoke(), GetCompAppPromoVariant);
        }

        public (ProgressReportTrainingInsightsViewModel TrainingInsights, ProgressReportCompAppPromoViewModel CompAppPromo)
            CreateTrainingInsightsAfterRide(TrainingInsightsContractData trainingInsightsBefore,
                IReadOnlyList<ProgressReportActivity> activities)
        {
            var trainingInsightsAfter = activities.TrainingInsightsAfter();

            var trainingInsights = trainingInsightsAfter != null
                ? new ProgressReportTrainingInsightsViewModel(trainingInsightsBefore, trainingInsightsAfter)
                : null;

            var compAppPromo = ProgressReportCompAppPromoViewModel.CreateUnlessCompAppConnected(
                isCompAppConnected.Invoke(), activities.RideTrainingLoad(), GetCompAppPromoVariant);

            // At most one of the two is returned non-null: when a promo is created, the insights
            // are withheld. Both can be null.
            return (compAppPromo == null ? trainingInsights : null, compAppPromo);
        }

        public ProgressReportViewModel CreateCurrent(UserProgressContractData progress)
        {
            if (progress == null)
                throw new ArgumentNullException(nameof(progress));

            // Progress without career still yields a report, just with a null career section.
            ProgressReportCareerViewModel career = null;
            if (progress.Career != null)
            {
                career = new ProgressReportCareerViewModel(
                    levelsReached: GetLevelsReached(progress.Career.Experience, progress.Career.Experience),
                    nextLevel: careerManager.GetNextLevelByExperienceViewModel(progress.Career.Experience),
                    experienceOverall: progress.Career.Experience,
                    experienceGained: null);
            }

            return ProgressReportViewModel.CreateCurrent(progress, career, isCompAppConnected.Invoke(),
                GetCompAppPromoVariant);
        }

        private ProgressReportCompAppPromoVariant GetCompAppPromoVariant()
        {
            var flagValue = featureFlagManager.GetString(FeatureFlag.ProgressReportCompAppPromo);
            var showLockedTrainingInsights = string.Equals(flagValue, LockedTrainingInsightsVariant,
                StringComparison.OrdinalIgnoreCase);

            return showLockedTrainingInsights
                ? ProgressReportCompAppPromoVariant.LockedTrainingInsights
                : ProgressReportCompAppPromoVariant.TrainingLoadPreview;
        }

        private IReadOnlyList<CareerLevelViewModel> GetLevelsReached(int experienceBefore, int experienceAfter)
        {
            var levelsBefore = careerManager.GetLevelByExperienceViewModel(experienceBefore);
            var levelsAfter = careerManager.GetLevelByExperienceViewModel(experienceAfter);
            if (levelsBefore == null || levelsAfter == null)
                return Array.Empty<CareerLevelViewModel>();

            // Lists every level from the level before to the level after, inclusive. For example,
            // level 3 before and 5 after gives Range(3, 3), that is 3, 4 and 5; an unchanged level
            // gives one entry. Each level number is looked up as an index, and levels not found
            // are dropped.
            return Enumerable.Range(levelsBefore.Level, levelsAfter.Level - levelsBefore.Level + 1)
                .Select(careerManager.GetLeveViewModelByIndex)
                .Where(l => l != null)
                .ToList();
        }
    }
}
