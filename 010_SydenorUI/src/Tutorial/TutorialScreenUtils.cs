using Sydenor.Backend.ContentProvider;
using Sydenor.UI.Common.ScreenSystem;

namespace Sydenor.UI.Tutorial
{
    public static class TutorialScreenUtils
    {
        /// <summary>
        /// Maps the current screen address to a tutorial screen type. Dashboard tabs are matched
        /// first, then the profile and menu screens.
        /// </summary>
        public static TutorialScreenType GetCurrentScreenType()
        {
            TutorialScreenType currentScreenType;
            if (Screens.CurrentAddress is DashboardScreenAddress dashboardScreenAddress)
            {
                currentScreenType = dashboardScreenAddress.ActiveTab switch
                {
                    DashboardScreenTab.Home => TutorialScreenType.Home,
                    DashboardScreenTab.Routes => TutorialScreenType.Routes,
                    DashboardScreenTab.Workouts => TutorialScreenType.Workouts,
                    DashboardScreenTab.NewContent => TutorialScreenType.NewContent,
                    DashboardScreenTab.Social => TutorialScreenType.Social,
                    DashboardScreenTab.Events => TutorialScreenType.Events,
                    DashboardScreenTab.Challenges => TutorialScreenType.Challenges,
                    _ => TutorialScreenType.None
                };
            }
            else
            {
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
