/*
 * Drives a dashboard navigation bar built from a UI Toolkit template. The constructor finds the
 * back, menu, avatar and tab buttons by name and wires each tab click to a screen-system
 * navigation followed by the OnNavigateTo callback. The bar runs in one of two modes. Compact mode
 * shows only the back button, bound to an action the caller supplies. Dashboard mode shows the
 * menu and tab buttons, marks the current tab with the "selected" class and loads the user's
 * avatar. A geometry handler adds or removes a "compact" class as the root height crosses 784, and
 * NestedNavigation links the buttons into a vertical focus chain.
 */
using System;
using System.Linq;
using Caliburn.Micro;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Util;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Dashboard
{
    public class ContentMenu : UitkTemplateScript
    {
        /// <summary>
        /// "selected" marks the current tab in SetDashboardMode; "compact" is added to the center
        /// box and dashboard buttons by OnGeometryChanged when the root is short.
        /// </summary>
        private const string SelectedClassName = "selected";
        private const string CompactClassName = "compact";
        
        public enum ContentMenuButton
        {
            Back,
            Menu,
            Home,
            Challenge,
            Routes,
            Events,
            Workouts,
            Social,
            News,
        }
        
        private readonly IUserProfileManager userProfileManager;
        private readonly VisualElement centerButtonsBox;
        private readonly Button backButton, menuButton;
        private readonly RemoteImage avatarImage;
        private readonly Button homeButton, challengeButton, routesButton, eventsButton, workoutsButton, socialButton, newsButton;
        /// <summary>
        /// The menu button followed by the seven tab buttons, in this order. The mode setters show
        /// or hide them together, the breakpoint styles them together, and NestedNavigation chains
        /// them in this order.
        /// </summary>
        private readonly Button[] dashboardButtons;
        
        public Action OnNavigateTo { get; set; }
        
        /// <summary>
        /// Maps a dashboard tab to the button to highlight. Any unlisted tab falls back to Back,
        /// which SetDashboardMode never compares against, so no button ends up selected.
        /// </summary>
        public static ContentMenuButton ButtonFromTabType(DashboardScreenTab tab) => tab switch 
        {
            DashboardScreenTab.HomeTab        => ContentMenuButton.Home,
            DashboardScreenTab.ChallengesTab  => ContentMenuButton.Challenge,
            DashboardScreenTab.RouteTab       => ContentMenuButton.Routes,
            DashboardScreenTab.EventTab       => ContentMenuButton.Events,
            DashboardScreenTab.WorkoutTab     => ContentMenuButton.Workouts,
            DashboardScreenTab.SocialTab      => ContentMenuButton.Social,
            DashboardScreenTab.NewContentTab  => ContentMenuButton.News,
            _                                 => ContentMenuButton.Back
        };

        public ContentMenu (VisualElement root) : base(root)
        {
            // The avatar image is searched for inside the menu button rather than the whole root.
            // Neither mode is applied here; the other constructors, or a later SetCompactMode or
            // SetDashboardMode call, choose it.
            userProfileManager = IoC.Get<IUserProfileManager>();
            backButton = root.AssertQ<Button>("BackButton");
            menuButton = root.AssertQ<Button>("MenuButton");
            avatarImage = menuButton.AssertQ<RemoteImage>("AvatarImage");
            centerButtonsBox = root.AssertQ("CenterButtons");
            homeButton = root.AssertQ<Button>("HomeButton");
            challengeButton = root.AssertQ<Button>("ChallengeButton");
            routesButton = root.AssertQ<Button>("RoutesButton");
            eventsButton = root.AssertQ<Button>("EventsButton");
            workoutsButton = root.AssertQ<Button>("WorkoutsButton");
            socialButton = root.AssertQ<Button>("SocialButton");
            newsButton = root.AssertQ<Button>("NewsButton");
            
            dashboardButtons = new[]
            {
                menuButton, homeButton, challengeButton, routesButton, eventsButton, workoutsButton, socialButton, newsButton
            };
            
            menuButton.Clicked(MenuButtonClicked);
            homeButton.Clicked(() => NavigateTo(new DashboardScreenAddress(DashboardScreenTab.HomeTab)));
            challengeButton.Clicked(() => NavigateTo(new DashboardScreenAddress(DashboardScreenTab.ChallengesTab)));
            routesButton.Clicked(() => NavigateTo(new DashboardScreenAddress(DashboardScreenTab.RouteTab)));
            eventsButton.Clicked(() => NavigateTo(new DashboardScreenAddress(DashboardScreenTab.EventTab)));
            workoutsButton.Clicked(() => NavigateTo(new DashboardScreenAddress(DashboardScreenTab.WorkoutTab)));
            socialButton.Clicked(SocialButtonClicked);
            newsButton.Clicked(() => NavigateTo(new DashboardScreenAddress(DashboardScreenTab.NewContentTab)));
            
            // Re-evaluates the height breakpoint on every layout change of the root.
            root.RegisterCallback<GeometryChangedEvent>(OnGeometryChanged, TrickleDown.NoTrickleDown);
        }

        private void SocialButtonClicked()
        {
            // Minor users get the age restriction dialog instead of the social tab, and
            // OnNavigateTo is not raised in that case.
            if (userProfileManager.GetUser().IsMinor())
            {
                ShowMinorRestrictionDialog();
                return;
            }
            NavigateTo(new DashboardScreenAddress(DashboardScreenTab.SocialTab));
        }

        private static void ShowMinorRestrictionDialog()
        {
            var ageRestrictionDialog = new AgeRestrictionDialog();
            Sydenor.UI.Common.ScreenSystem.Screens.ShowUitkDialog(ageRestrictionDialog, true);
        }

        private void MenuButtonClicked()
        {
            // Works as a toggle. If the user menu is already the current screen, closing the top
            // screen dismisses it; otherwise it navigates there. OnNavigateTo fires only in the
            // navigate branch.
            if (Sydenor.UI.Common.ScreenSystem.Screens.CurrentAddress is UserMenuScreenAddress)
            {
                (Sydenor.UI.Common.ScreenSystem.Screens.TopScreen as UitkScreen)?.Close();
                return;
            }

            NavigateTo(new UserMenuScreenAddress());
        }

        /// <summary>
        /// Shared by every button except back. The screen system navigates first, then the owner is
        /// notified.
        /// </summary>
        private void NavigateTo(IScreenAddress screenAddress)
        {
            Sydenor.UI.Common.ScreenSystem.Screens.NavigateTo(screenAddress);
            OnNavigateTo?.Invoke();
        }
        
        public ContentMenu (VisualElement root, Action backButtonAction) : this(root)
        {
            SetCompactMode(backButtonAction);
        }
        
        public ContentMenu (VisualElement root, ContentMenuButton currentTab) : this(root)
        {
            SetDashboardMode(currentTab);
        }

        /// <summary>
        /// Hides the menu and all tab buttons so only the back button remains, then binds the given
        /// action to its click.
        /// </summary>
        public void SetCompactMode(Action backButtonAction)
        {
            backButton.SetDisplay(true);
            foreach (var t in dashboardButtons)
                t.SetDisplay(false);

            backButton.Clicked(backButtonAction);
        }

        /// <summary>
        /// Shows the dashboard buttons and sets "selected" on exactly the button matching
        /// currentTab, clearing it on the others. With Back passed in, none is selected.
        /// </summary>
        public void SetDashboardMode(ContentMenuButton currentTab)
        {
            backButton.SetDisplay(false);
            foreach (var t in dashboardButtons)
                t.SetDisplay(true);
            
            menuButton.EnableInClassList(SelectedClassName, currentTab == ContentMenuButton.Menu);
            homeButton.EnableInClassList(SelectedClassName, currentTab == ContentMenuButton.Home);
            challengeButton.EnableInClassList(SelectedClassName, currentTab == ContentMenuButton.Challenge);
            routesButton.EnableInClassList(SelectedClassName, currentTab == ContentMenuButton.Routes);
            eventsButton.EnableInClassList(SelectedClassName, currentTab == ContentMenuButton.Events);
            workoutsButton.EnableInClassList(SelectedClassName, currentTab == ContentMenuButton.Workouts);
            socialButton.EnableInClassList(SelectedClassName, currentTab == ContentMenuButton.Social);
            newsButton.EnableInClassList(SelectedClassName, currentTab == ContentMenuButton.News);
            
            // The URL is read from the current user each time dashboard mode is applied, so
            // calling this again picks up a changed profile image.
            LoadAvatarImage();
        }

        private void LoadAvatarImage()
        {
            var url = userProfileManager.GetUser().ProfileImageUrl;
            avatarImage.Url = url;
        }
        
        private void OnGeometryChanged(GeometryChangedEvent _)
        {
            // Does nothing until the root reports it has been laid out, because
            // resolvedStyle.height is not meaningful before that.
            if (!Root.IsLayouted())
                return;
            
            // Added this left / center buttons breakpoint to represent the smallest iOS screen that is missing buttons.
            float rootHeight = Root.resolvedStyle.height;
            // Checking the current class first means classes change only when the height crosses
            // the breakpoint. For example, height 700 without the class adds it, height 800 with
            // the class removes it, and 700 with the class already present does nothing.
            bool compact = centerButtonsBox.ClassListContains(CompactClassName);
            if (rootHeight < 784 && !compact)
            {
                centerButtonsBox.AddToClassList(CompactClassName);
                foreach(var button in dashboardButtons)
                    button.AddToClassList(CompactClassName);
            }
            else if(rootHeight >= 784 && compact)
            {
                centerButtonsBox.RemoveFromClassList(CompactClassName);
                foreach(var button in dashboardButtons)
                    button.RemoveFromClassList(CompactClassName);
            }
        }

        public void NestedNavigation
        (
            INavigationSetup navigation, 
            UitkNavigation.NavTarget up = default,
            UitkNavigation.NavTarget down = default,
            UitkNavigation.NavTarget left = default,
            UitkNavigation.NavTarget right = default
        )
        {
            // The back button's down target is the first dashboard button, which is the menu
            // button. The given up target is used only by the back button.
            backButton.Navigation(navigation).Left(left).Right(right).Up(up)
                .Down(dashboardButtons.First());
            for (int i = 0; i < dashboardButtons.Length; i++)
            {
                // Each dashboard button goes up to the previous one, and the first goes up to the
                // back button. Each goes down to the next one, and the last goes to the caller's
                // down target. All buttons share the given left and right targets.
                var prev =  i > 0 ? dashboardButtons[i - 1] : backButton;
                var next = i < dashboardButtons.Length - 1 ? dashboardButtons[i + 1] : down;
                dashboardButtons[i].Navigation(navigation).Left(left).Right(right).Up(prev).Down(next);
            }
        }
    }
}
