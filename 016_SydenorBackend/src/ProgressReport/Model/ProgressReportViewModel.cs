using System;
using System.Collections.Generic;
using SoldeTia.Bff.Model.Response;

namespace Sydenor.Backend.ProgressReport.Model
{
    /// <summary>
    /// Everything the progress report shows: after a ride, the progress that ride made on top of
    /// the state before it; otherwise the user's progress as it stands.
    /// </summary>
    public class ProgressReportViewModel
    {
        public bool IsAfterRide { get; }
        public ProgressReportCareerViewModel Career { get; }
        public ProgressReportChallengesViewModel Challenges { get; }
        public ProgressReportWeeklyQuestsViewModel WeeklyQuests { get; }
        /// <summary>
        /// Null outside an after-ride report.
        /// </summary>
        public ProgressReportAchievementsViewModel Achievements { get; }
        public ProgressReportTrainingInsightsViewModel TrainingInsights { get; }
        public ProgressReportCompAppPromoViewModel CompAppPromo { get; }
        /// <summary>
        /// Null when the progress holds no ride frequency.
        /// </summary>
        public ProgressReportRideStreakViewModel RideStreak { get; }

        private ProgressReportViewModel(bool isAfterRide, ProgressReportCareerViewModel career,
            ProgressReportChallengesViewModel challenges, ProgressReportWeeklyQuestsViewModel weeklyQuests,
            ProgressReportAchievementsViewModel achievements, ProgressReportTrainingInsightsViewModel trainingInsights,
            ProgressReportCompAppPromoViewModel compAppPromo, ProgressReportRideStreakViewModel rideStreak)
        {
            IsAfterRide = isAfterRide;
            Career = career;
            Challenges = challenges;
            WeeklyQuests = weeklyQuests;
            Achievements = achievements;
            // Training insights and the companion-app promo are exclusive: when a promo is shown,
            // insights are replaced by it.
            TrainingInsights = compAppPromo == null ? trainingInsights : null;
            CompAppPromo = compAppPromo;
            RideStreak = rideStreak;
        }

        /// <summary>
        /// progressBefore and its challenge list must not be null. Training insights are those of
        /// the last activity that has any, compared with the insights from before the ride.
        /// </summary>
        public static ProgressReportViewModel CreateAfterRide(UserProgressContractData progressBefore,
            IReadOnlyList<ProgressReportActivity> activities, ProgressReportCareerViewModel career,
            bool compAppConnected, Func<ProgressReportCompAppPromoVariant> getCompAppPromoVariant)
        {
            var trainingInsightsAfter = activities.TrainingInsightsAfter();

            return new ProgressReportViewModel(
                isAfterRide: true,
                career: career,
                challenges: new ProgressReportChallengesViewModel(progressBefore.Challenges, activities),
                weeklyQuests: new ProgressReportWeeklyQuestsViewModel(progressBefore.WeeklyGoals?.WeeklyGoals, activities),
                achievements: new ProgressReportAchievementsViewModel(activities),
                trainingInsights: trainingInsightsAfter != null
                    ? new ProgressReportTrainingInsightsViewModel(progressBefore.TrainingInsights, trainingInsightsAfter)
                    : null,
                compAppPromo: ProgressReportCompAppPromoViewModel.CreateUnlessCompAppConnected(
                    compAppConnected, activities.RideTrainingLoad(), getCompAppPromoVariant),
                rideStreak: progressBefore.RideFrequency != null
                    ? new ProgressReportRideStreakViewModel(progressBefore.RideFrequency, DateTime.Now, rodeToday: true)
                    : null);
        }

        /// <summary>
        /// The progress as it stands, with no ride to add; parts missing from the progress stay
        /// null.
        /// </summary>
        public static ProgressReportViewModel CreateCurrent(UserProgressContractData progress,
            ProgressReportCareerViewModel career, bool compAppConnected,
            Func<ProgressReportCompAppPromoVariant> getCompAppPromoVariant)
        {
            var noActivities = Array.Empty<ProgressReportActivity>();

            return new ProgressReportViewModel(
                isAfterRide: false,
                career: career,
                challenges: progress.Challenges != null
                    ? new ProgressReportChallengesViewModel(progress.Challenges, noActivities)
                    : null,
                weeklyQuests: new ProgressReportWeeklyQuestsViewModel(progress.WeeklyGoals?.WeeklyGoals),
                achievements: null,
                trainingInsights: progress.TrainingInsights != null
                    ? new ProgressReportTrainingInsightsViewModel(null, progress.TrainingInsights)
                    : null,
                compAppPromo: ProgressReportCompAppPromoViewModel.CreateUnlessCompAppConnected(
                    compAppConnected, null, getCompAppPromoVariant),
                rideStreak: progress.RideFrequency != null
                    ? new ProgressReportRideStreakViewModel(progress.RideFrequency, DateTime.Now, rodeToday: false)
                    : null);
        }
    }
}
