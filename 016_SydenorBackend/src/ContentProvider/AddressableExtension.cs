using System;
using SoldeTia.Bff.Model.Content;

namespace Sydenor.Backend.ContentProvider
{
    /// <summary>
    /// Extension methods that map UI enums to the labels sent to analytics; changing a returned
    /// string changes the data reported for that screen or tab.
    /// </summary>
    public static class AddressableExtension
    {
        /// <summary>
        /// Converts the selected DashboardScreenTab enum to its analytics-friendly string representation.
        /// </summary>
        /// <param name="value">The dashboard screen tab to convert</param>
        /// <returns>The analytics value as a string</returns>
        public static string ToAnalyticValue(this DashboardScreenTab value)
        {
            // Any tab without an explicit case falls back to its lowercase enum name, so renaming
            // an enum member silently changes its analytics label.
            return value switch
            {
                DashboardScreenTab.HomeTab => "home",
                DashboardScreenTab.SearchTab => "search",
                DashboardScreenTab.EventTab => "events",
                DashboardScreenTab.RouteTab => "routes",
                DashboardScreenTab.WorkoutTab => "workouts",
                DashboardScreenTab.SocialTab => "social",
                _ => value.ToString().ToLower()
            };
        }

        /// <summary>
        /// Converts the ScreenType enum value to its analytics-friendly string representation.
        /// </summary>
        /// <param name="value">The screen type to convert</param>
        /// <returns>The analytics value as a string</returns>
        public static string ToAnalyticValue(this ScreenType value)
        {
            // Nested detail screens use slash-separated paths under their parent screen; unlisted
            // screens fall back to the lowercase enum name.
            return value switch
            {
                ScreenType.DashboardScreen => "dashboard",
                ScreenType.WorkoutSettingsScreen => "workout-settings",
                ScreenType.VirtualPartnerSelectionScreen => "virtual-partner-selection",
                ScreenType.UserProfile => "user-profile",
                ScreenType.Login => "login",
                ScreenType.PairedDevices => "paired-devices",
                ScreenType.QuestLogDetailScreen => "dashboard/detail/quest-log",
                ScreenType.UserMenu => "user-menu",
                ScreenType.AvatarPreview => "dashboard/detail/quest-log/reward-preview",
                ScreenType.CollectionSortingScreen => "collection-sorting",
                ScreenType.NotificationScreen => "notification-screen",
                ScreenType.GlobalChallengeDetailScreen => "dashboard/detail/global-challenge",
                ScreenType.GlobalChallengeStageRewardView => "dashboard/detail/global-challenge/stage-reward",
                ScreenType.GlobalChallengeDescriptionView => "dashboard/detail/global-challenge/description",
                _ => value.ToString().ToLower()
            };
        }
    }
}
