/*
 * Builds the settings screen and links its two parts for navigation. LoadViews wraps the
 * "ContentMenu" element in compact mode with Close as its action. It then builds a
 * SettingsController from IoC-registered managers, two controllers found in the scene, and the
 * screen itself, and gives that controller to a SettingsPanel. The panel receives ReScan as its
 * UpdateNavigation hook, and one scan runs right away. SetUpNavigation makes the menu the default
 * focus target and links menu and panel to each other. Escape closes the screen, and Refresh
 * forwards to the panel.
 */
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Common.Elements.Dashboard;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.Common.ScreenSystem;
using Caliburn.Micro;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Settings;
using Sydenor.Backend.User;
using Sydenor.UI.Sys.Sounds;
using Sydenor.UI.Training.AR;
using Sydenor.Backend.FeatureFlags;
using SoldeTia.Bff.Client;

namespace Sydenor.UI.UIToolkit.Settings
{
    using ContentMenu = Sydenor.UI.UIToolkit.Common.Elements.Dashboard.ContentMenu;
    public class DashboardSettingsScreen : UitkScreen, IScaling<DashboardScaling>
    {
        private SettingsPanel settingsPanel;
        private ContentMenu contentMenu;

        public override string AnalyticName => "settings";

        protected override bool ApplySafeLeftOffset => true;

        public override void OnEscape()
        {
            Close();
        }

        protected override void LoadViews()
        {
            base.LoadViews();

            contentMenu = new (root.AssertQ("ContentMenu"));

            // Close is handed to the menu as its compact-mode action, so the menu can end the
            // screen the same way Escape does.
            contentMenu.SetCompactMode(Close);

            // SoundsController and TrainingARController come from the scene through
            // FindAnyObjectByType, which gives null when no such object exists. The last argument
            // is this screen itself.
            SettingsController controller = new(
                IoC.Get<AppSettingsManager>(),
                IoC.Get<IUserSettingsManager>(),
                IoC.Get<DeviceSetManager>(),
                IoC.Get<IFeatureFlagManager>(),
                IoC.Get<IUserProfileManager>(),
                IoC.Get<SydenorUrlProvider>(),
                FindAnyObjectByType<SoundsController>(),
                FindAnyObjectByType<TrainingARController>(),
                IoC.Get<IBffMiscClient>(),
                this
            );

            settingsPanel = new(root.AssertQ("SettingsPanel"), controller);
            // The panel can ask for a navigation rescan on its own through this hook. The ReScan
            // call after it runs the first scan once both views exist.
            settingsPanel.UpdateNavigation = ReScan;
            ReScan();
        }

        public void Refresh()
        {
            settingsPanel.Refresh();
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            base.SetUpNavigation(navigation);

            // Focus starts on the menu.
            navigation.Default = contentMenu;

            // The panel is passed in the menu's fifth slot and the menu in the panel's fourth, so
            // each side of the nested navigation can lead to the other.
            contentMenu
                .NestedNavigation(navigation, default, default, default, settingsPanel);

            settingsPanel
                .NestedNavigation(navigation, default, default, contentMenu);
        }
    }
}
