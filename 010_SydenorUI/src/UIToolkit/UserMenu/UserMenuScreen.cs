/*
 * Builds and wires an overlay user menu: the header shows the current user's name and email with
 * logout and quit buttons, and a list of buttons either navigates to other screens, pushes screens
 * or dispatches app commands. LoadViews finds every element by name, attaches click handlers and
 * then starts two fire-and-forget checks that show or hide the What's New and Weekly Goals buttons
 * once their data arrives. The What's New list is fetched through a static task shared by all
 * instances, so the badge count and the What's New screen use the same result. SetUpNavigation,
 * which needs the elements LoadViews stored, links the menu buttons, the header buttons and the
 * content menu for directional navigation.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Friend.Content;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Http.UrlProvider.RidersPortal;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Sys;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.Backend.Updater;
using Sydenor.Backend.Achievement.Content;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Content;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.Utils;
using Sydenor.Backend.WeeklyGoal;
using Sydenor.Backend.WeeklyGoal.Content;
using Sydenor.Backend.WeeklyGoal.Model;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Command;
using Sydenor.UI.Common.Content.Screens;
using Sydenor.UI.Common.Dialog.QR;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Device;
using Sydenor.UI.Menu;
using Sydenor.UI.Subscription.Command;
using Sydenor.UI.Training.Command;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Dashboard;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Settings;
using Sydenor.UI.UIToolkit.UserProfile;
using Sydenor.UI.Update.New;
using PeldaRia.UI;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.UserMenu
{
    using QRDialog = Sydenor.UI.UIToolkit.Common.Dialogs.QRDialog;
    using ContentMenu = Sydenor.UI.UIToolkit.Common.Elements.Dashboard.ContentMenu;
    /// <summary>
    /// Acts as an addressable screen, so navigation by address can open it, and as a scaled
    /// dashboard element.
    /// </summary>
    public class UserMenuScreen : UitkScreen, IAddressableScreen, IScaling<DashboardScaling>
    {
        private const string CollapsedClassName = "collapsed";
        
        protected override bool ApplySafeLeftOffset => true;
        
        private ContentMenu contentMenu;
        private IUserProfileManager userProfileManager;
        private SydenorUrlProvider urlProvider;

        private VisualElement backgroundOverlay;
        private VisualElement menuItems;
        private Button logoutButton;
        private Button quitButton;

        private Button whatsNewButton;
        private Button weeklyGoalsButton;

        /// <summary>
        /// Static so that the fetch starts on the first FetchNewFeatures call and every later call,
        /// from any instance, awaits that same task instead of asking the version manager again.
        /// </summary>
        private static Task<List<WhatsNewEntry>> whatsNewDataTask;

        /// <inheritdoc />
        protected override void Awake()
        {
            base.Awake();
            // Flagged as an overlay after base setup, and the services used later by LoadViews and
            // OpenRidersPortal are resolved here.
            IsOverlayScreen = true;
            this.userProfileManager = IoC.Get<IUserProfileManager>();
            this.urlProvider = IoC.Get<SydenorUrlProvider>();
        }

        /// <inheritdoc />
        public override void OnEscape()
        {
            Close();
        }

        public IScreenAddress Address { get; private set; }

        /// <summary>
        /// The address and the analytics data are set together, so the analytics always describe
        /// the address the screen was opened with.
        /// </summary>
        public void SetAddress(IScreenAddress address)
        {
            Address = address;
            ScreenAnalytics = new AddressableScreenAnalyticsData(address);
        }

        protected override void LoadViews()
        {
            base.LoadViews();

            // Navigating anywhere from the content menu closes this overlay, but only through
            // TryClose's current-screen check.
            this.contentMenu = new ContentMenu(root.AssertQ("ContentMenu"), ContentMenu.ContentMenuButton.Menu)
            {
                OnNavigateTo = TryClose
            };

            // The user is read once when the views load, so the header keeps these values until
            // the views load again.
            var user = userProfileManager.GetUser();

            backgroundOverlay = root.AssertQ("BackgroundOverlay");
            root.AssertQ("CloseOverlay").Clicked(Close);

            var header = root.AssertQ("Header");
            // ToUpper uses the current culture, so casing of the username can differ by locale.
            header.AssertQ<Label>("Name").text = user.Username.ToUpper();
            header.AssertQ<Label>("Email").text = user.Email;

            logoutButton = header.AssertQ<Button>("Logout");
            logoutButton.Clicked(() =>
            {
                UIController.Instance.AppCommandDispatcher.Dispatch(new LogoutCommand());
            });
            quitButton = header.AssertQ<Button>("Quit");
            quitButton.Clicked(() =>
            {
                ApplicationUtils.Quit(0);
            });

            menuItems = root.AssertQ("MenuItems");
            menuItems.AssertQ<Button>("Profile").Clicked(() =>
            {
                Screens.NavigateTo(new BasicScreenAddress(ScreenType.Profile));
            });
            menuItems.AssertQ<Button>("RidersPortal").AsyncClicked(OpenRidersPortal);
            menuItems.AssertQ<Button>("Subscription").Clicked(() =>
            {
                UIController.Instance.AppCommandDispatcher.Dispatch(new ShowSubscriptionCommand());
            });
            menuItems.AssertQ<Button>("Friends").Clicked(() =>
            {
                Screens.NavigateTo(new FriendsOverviewScreenAddress());
            });
            menuItems.AssertQ<Button>("Customization").Clicked(() =>
            {
                Screens.NavigateTo(new BasicScreenAddress(ScreenType.CustomizationMenu));
            });
            
            menuItems.AssertQ<Button>("Achievements").Clicked(() =>
            {
                Screens.NavigateTo(new AchievementsScreenAddress());
            });
            
            menuItems.AssertQ<Button>("Trophies").Clicked(() =>
            {
                Screens.Push(Screens.Create<TrophiesScreen>());
            });

            weeklyGoalsButton = menuItems.AssertQ<Button>("WeeklyGoals");
            weeklyGoalsButton.Clicked(() =>
            {
                Screens.NavigateTo(new WeeklyGoalsDetailScreenAddress());
            });
            
            menuItems.AssertQ<Button>("RideStatistics").Clicked(() =>
            {
                Screens.NavigateTo(new UserProfileScreenAddress(true));
            });

            menuItems.AssertQ<Button>("Sensors").Clicked(() =>
            {
                Screens.Push(PairedDevicesScreenFactory.CreateScreen());
            });
            menuItems.AssertQ<Button>("Settings").Clicked(() =>
            {
                Screens.Push(Screens.Create<DashboardSettingsScreen>());
            });
            menuItems.AssertQ<Button>("Downloads").Clicked(() =>
            {
                // The deeplink resolution is asynchronous and started without awaiting, so the
                // click handler returns at once.
                AddressRedirectionDeeplinkResolver.GoToCollectionDetail("custom-local-downloaded-routes-slug", "Route").AsyncCall();
            });

            whatsNewButton = menuItems.AssertQ<Button>("WhatsNew");
            whatsNewButton.AsyncClicked(ShowWhatsNew);
            
            menuItems.AssertQ<Button>("Tutorial").Clicked(() =>
            {
                UIController.Instance.AppCommandDispatcher.Dispatch(new StartTutorialCommand());
            });
            
            menuItems.AssertQ<Button>("About").Clicked(ShowAbout);

            // Both tasks run without being awaited, so these two buttons keep their layout state
            // until the data arrives.
            ShowWhatsNewButton().AsyncCall();
            ShowWeeklyGoals().AsyncCall();

            this.backgroundOverlay.AddToClassList(CollapsedClassName);
            // The overlay starts with the collapsed class, and the class is removed 10 ms later on
            // the element's scheduler, so the first layout uses the collapsed style and the
            // expanded style applies in a later frame.
            this.backgroundOverlay.schedule.Execute(() => { this.backgroundOverlay.RemoveFromClassList(CollapsedClassName); }).StartingIn(10);
        }

        private async Task ShowWhatsNewButton()
        {
            // Returns the cached shared result if the fetch has already finished, so reopening the
            // menu does not fetch again.
            var features = await FetchNewFeatures();
            // After the await the screen may already be closed, and a detached visual tree has no
            // panel, so the button is left untouched.
            if (root.panel == null)
            {
                return;
            }
            
            // A null or empty list hides the button rather than showing a zero badge.
            if (features == null || features.Count == 0)
            {
                whatsNewButton.SetDisplay(false);
                return;
            }

            whatsNewButton.SetDisplay(true);
            // The badge shows the entry count, for example three entries give the text "3".
            whatsNewButton.AssertQ<Label>("Count").text = features.Count.ToString();
        }
        
        private async Task ShowWhatsNew()
        {
            var features = await FetchNewFeatures();
            // Awaits the same cached task as the badge, then skips if the screen closed meanwhile
            // or there is nothing to show.
            if (root.panel == null || features == null || features.Count == 0)
            {
                return;
            }
            
            // Same generic factory as ShowAbout, but the base and desktop types are repeated in
            // the third and fourth positions instead of separate variants.
            var screen = UIScreen.CreateScreen<AppUpdatedScreenBase, AppUpdatedScreenDesktop, AppUpdatedScreenBase, AppUpdatedScreenDesktop>();
            screen.Set(features);
            Screens.Push(screen);
        }

        private async Task ShowWeeklyGoals()
        {
            var manager = IoC.Get<WeeklyGoalManager>();
            // Only the first element of the returned tuple, the goal list, is used here.
            var goals = (await manager.GetWeeklyGoalsAsync()).Item1;
            
            if (root.panel == null)
            {
                return;
            }
            
            // The Weekly Goals button is hidden when there are no goals and shown otherwise,
            // following the same panel check as the What's New badge.
            if (goals == null || goals.Count == 0)
            {
                weeklyGoalsButton.SetDisplay(false);
                return;
            }
            
            weeklyGoalsButton.SetDisplay(true);
        }
        
        private void ShowAbout()
        {
            var screen = UIScreen.CreateScreen<AboutScreenBase, AboutScreenDesktop, AboutScreenMobile, AboutScreenAppleTv>();
            Screens.Push(screen);
        }

        /// <summary>
        /// Close only if its the current screen, since when navigating back from confirm dialogs, this screen will end up on 
        /// top of the stack again and will attempt to close itself.
        /// </summary>
        private void TryClose()
        {
            if (Screens.GetScreen<UserMenuScreen>() == this)
            {
                Close();
            }
        }

        private async Task OpenRidersPortal()
        {
            // Without an external browser the portal is offered as a QR dialog built from the same
            // URL provider.
            if (!AppConfig.CanUseExternalBrowser)
            {
                var dialog = QRDialog.Create(QRDialogViewModelFactory.CreateRidersPortal(urlProvider));
                ShowDialog(dialog, true);
            }
            else
            {
                try
                {
                    // The authenticated URL is requested asynchronously, and any exception from
                    // this request or from opening it falls through to the public URL.
                    var url = await urlProvider.GetAuthUrl(RidersPortalAuthUrl.Home);
                    if (this == null)
                    {
                        return;
                    }
                    
                    UIUtils.OpenUrl(url);
                }
                catch
                {
                    // The fallback converts the Home entry to its public form and opens that URL
                    // with no authentication step.
                    UIUtils.OpenUrl(urlProvider.GetPublicUrl(RidersPortalAuthUrl.Home.ToPublic()));
                }
            }
        }

        public static async Task<List<WhatsNewEntry>> FetchNewFeatures()
        {
            // The null-coalescing assignment creates the task only when the field is still null,
            // so concurrent callers on the same thread share one request.
            return await (whatsNewDataTask ??= IoC.Get<AppVersionManager>().GetUpdateFeatureList());
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            // The content menu's nested navigation gets default values for the first three
            // directions and the background overlay as the last argument.
            contentMenu.NestedNavigation(navigation, default, default, default, backgroundOverlay);

            // The query includes every button under the menu list, including ones hidden by the
            // What's New and Weekly Goals checks.
            var buttons = menuItems.Query<Button>();
            foreach (var button in buttons.ToList())
            {
                // From Menu down to nested navigations
                button.Navigation(navigation)
                    .Up(menuItems, logoutButton, quitButton)
                    .Down(menuItems)
                    .Left(contentMenu);
            }

            // User settings
            logoutButton.Navigation(navigation)
                .Down(menuItems)
                .Left(contentMenu)
                .Right(quitButton);
            // The quit button has no Right target, so the header row ends there, and Left returns
            // to logout.
            quitButton.Navigation(navigation)
                .Down(menuItems)
                .Left(logoutButton);

            // The content menu is assigned as the navigation default after all links are in place.
            navigation.Default = contentMenu;
        }

        /// <summary>
        /// Explicit implementation with no body, so container update requests do nothing for this
        /// screen.
        /// </summary>
        void IAddressableScreen.RequestContainerUpdate()
        {
            // Purposefully left blank
        }
    }
}
