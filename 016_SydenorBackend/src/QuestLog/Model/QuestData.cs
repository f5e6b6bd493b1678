/*
 * Holds a quest's rewards, goals and timing on top of the shared goal data, plus extension methods
 * that derive its call-to-action and completion state. GetCtaDeepLink takes the deep link of the
 * first unfinished goal. GetCtaButtonText maps that link to a translation key by comparing it with
 * fixed links and with links built from screen types, and falls back to a generic key. Completion
 * is read from UnlockedAt rather than from goal counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Goal.Model;
using Sydenor.Backend.Translation;

namespace Sydenor.Backend.QuestLog.Model
{
    public class QuestData : GoalData
    {
        public int Experience { get; set; }

        public int Coins { get; set; }

        public BadgeContractData BadgeToReward { get; set; }

        public List<QuestGoalContractData> Goals { get; set; }

        public DateTime StartedAt { get; set; }

        /// <summary>
        /// DateTime.MinValue means not unlocked yet, and IsComplete depends on this.
        /// </summary>
        public DateTime UnlockedAt { get; set; }
    }

    public static class QuestDataExtensions
    {
        /// <summary>
        /// Built once from the screen type enum. A goal link must equal this string character for
        /// character to get the matching button text.
        /// </summary>
        private static readonly string PairedDevicesDeepLink =
            "com.sydenor://go-to" +
            $"?path={ContentProvider.ScreenType.PairedDevices}";

        private static readonly string EventTabDeepLink =
            GoToDashboardTabDeepLink(DashboardScreenTab.EventTab);

        private static readonly string SocialTabDeepLink =
            GoToDashboardTabDeepLink(DashboardScreenTab.SocialTab);

        private static readonly string TrainingPlansDeepLink =
            "com.sydenor://go-to" +
            $"?path={ContentProvider.ScreenType.TrainingPlansScreen}";

        /// <summary>
        /// Ends with '&amp;' because only this prefix is compared, with ordinal comparison, and
        /// further parameters follow it.
        /// </summary>
        private static readonly string CollectionDetailDeepLinkPrefix =
            "com.sydenor://go-to" +
            $"?path={ContentProvider.ScreenType.CollectionDetailScreen}&";

        public static string GetCtaDeepLink(this QuestData quest)
        {
            // Goals must not be null. Returns null when every goal is completed or the list is
            // empty.
            var goal = quest.Goals.FirstOrDefault(q => !q.IsCompleted);

            return goal?.DeepLinkUrl;
        }

        public static string GetCtaButtonText(this QuestData quest)
        {
            var deepLink = quest.GetCtaDeepLink();

            // Comparisons are exact and case-sensitive, so a link with extra parameters or
            // different casing falls through to the generic text.
            if (deepLink == "com.sydenor://show-workouts")
            {
                return I18n.Get("questLogStartWorkout");
            }
            else if (deepLink == "com.sydenor://show-routes")
            {
                return I18n.Get("questLogStartRoute");
            }
            else if (deepLink == "com.sydenor://show-challenges")
            {
                return I18n.Get("questLogJoinChallenge");
            }
            else if (deepLink == "com.sydenor://show-garage")
            {
                return I18n.Get("questLogPersonalizeAvatar");
            }
            else if (deepLink == "com.sydenor://connect-strava")
            {
                return I18n.Get("questLogConnectStrava");
            }
            else if (deepLink == "com.sydenor://connect-companion")
            {
                return I18n.Get("questLogConnectCompanion");
            }
            else if (deepLink == "com.sydenor://show-riders-portal")
            {
                return I18n.Get("questLogRidersPortal");
            }
            else if (deepLink == "com.sydenor://start-tutorial-ride")
            {
                return I18n.Get("questLogStartTutorial");
            }
            else if (deepLink == "com.sydenor://start-app-tour")
            {
                return I18n.Get("questLogAppTour");
            }
            else if (deepLink == PairedDevicesDeepLink)
            {
                return I18n.Get("questLogConnectDevices");
            }
            else if (deepLink == EventTabDeepLink)
            {
                return I18n.Get("questLogEvents");
            }
            else if (deepLink == SocialTabDeepLink)
            {
                return I18n.Get("questLogClubsAndCommunities");
            }
            else if (deepLink == TrainingPlansDeepLink)
            {
                return I18n.Get("questLogTrainingPlans");
            }
            else if (deepLink?.StartsWith(CollectionDetailDeepLinkPrefix, StringComparison.Ordinal) == true)
            {
                return I18n.Get("questLogExploreRoutes");
            }

            // Also reached when there is no unfinished goal, since a null link matches none of the
            // checks.
            return I18n.Get("questLogTryNow");
        }

        public static bool IsComplete(this QuestData quest)
        {
            // Any unlock time after the default value counts as complete, whatever the goals say.
            return quest.UnlockedAt > DateTime.MinValue;
        }

        public static int GetCompletedGoals(this QuestData quest)
        {
            // Goals must be non-null here as well.
            return quest.Goals.Count(q => q.IsCompleted);
        }

        private static string GoToDashboardTabDeepLink(DashboardScreenTab tab)
        {
            // For the events tab, this gives the go-to link with path set to the dashboard screen
            // type and parameters[active-tab] set to the tab's enum name.
            return
                "com.sydenor://go-to" +
                $"?path={ContentProvider.ScreenType.DashboardScreen}" +
                $"&parameters[active-tab]={tab}";
        }
    }
}
