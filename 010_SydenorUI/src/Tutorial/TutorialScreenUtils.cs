/*
 * Maps the current screen address to a tutorial screen type. A dashboard address maps by its
 * active tab; for any other address, only the user profile screen and the user menu are
 * recognised.
 */
using Sydenor.Backend.ContentProvider;
using Sydenor.UI.Common.ScreenSystem;

namespace Sydenor.UI.Tutorial
{
    public static class TutorialScreenUtils
    {
        public static TutorialScreenType GetCurrentScreenType()
        {
            TutorialScreenType currentScreenType;
            if (Screens.CurrentAddress is DashboardScreenAddress dashboardScreenAddress)
            {
                // A tab not listed here maps to None.
                currentScreenType = dashboardScreenAddress.ActiveTab switch
                {
                    DashboardScreenTab.HomeTab => TutorialScreenType.Home,
                    DashboardScreenTab.RouteTab => TutorialScreenType.Routes,
                    DashboardScreenTab.WorkoutTab => TutorialScreenType.Workouts,
                    DashboardScreenTab.NewContentTab => TutorialScreenType.NewContent,
                    DashboardScreenTab.SocialTab => TutorialScreenType.Social,
                    DashboardScreenTab.EventTab => TutorialScreenType.Events,
                    DashboardScreenTab.ChallengesTab => TutorialScreenType.Challenges,
                    _ => TutorialScreenType.None
                };
            }
            else
            {
                // A null address fails the is-check above and matches neither type pattern here,
                // so it gives None, as does any other screen.
                currentScreenType = Screens.CurrentAddress switch
                {
                    BasicScreenAddress { ScreenType: ScreenType.UserProfile } => TutorialScreenType.UserProfile,
                    UserMenuScreenAddress => TutorialScreenType.UserMenu,
                    _ => TutorialScreenType.None,
                };
            }

            return currentScreenType;
        }
    }
}
