/*
 * String keys for flags that mark something as having happened once. The string value, not the
 * constant name, is the key. Every value here is distinct and written in lowercase with hyphens,
 * so a new key must not reuse an existing string.
 */
namespace Sydenor.Backend.User.Settings {
    
    public static class UserSettingsOneTimeFlags {

        public const string RideSettingsHelpDisplayed = "ride-settings-help";

        public const string IgnoreUserGeneratedContentWarning = "user-generated-content-warning";
        
        public const string CompAppConnected = "compapp-connected";

        public const string NewUserDashboardTutorialCompleted = "new-user-dashboard-tutorial-completed";
        
        /// <summary>
        /// Ride and workout tutorials get separate keys, so each completion is tracked on its own.
        /// </summary>
        public const string RideTutorialCompleted = "ride-tutorial-completed";
        public const string WorkoutTutorialCompleted = "workout-tutorial-completed";
        
        public const string LongTermChallengeExplanationDisplayed = "long-term-challenge-explanation-displayed";

        public const string PacePartnersDiscovered = "pace-partners-discovered";
        
        public const string PacePartnersInRideEditDiscovered = "pace-partners-in-ride-discovered";

        public const string ProgressReportDiscovered = "progress-report-discovered";

        // Quest
        public const string QuestLogTrainerConnectedReported = "quest-log-trainer-connected-reported";
        /// <summary>
        /// The quest keys share the quest-log- prefix and the -reported suffix, so new quest keys
        /// should keep that pattern.
        /// </summary>
        public const string QuestLogGarageVisitedReported = "quest-log-garage-visited-reported";
        public const string QuestLogRidersPortalOpenedReported = "quest-log-riders-portal-opened-reported";
        public const string QuestLogAppTourFinishedReported = "quest-log-app-tour-finished-reported";
        public const string QuestLogTutorialFinishedReported = "quest-log-tutorial-finished-reported";
    }
}
