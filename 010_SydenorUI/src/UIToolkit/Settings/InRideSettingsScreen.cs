/*
 * Hosts the settings panel as an overlay screen during a ride. LoadViews builds one
 * SettingsController from services taken from IoC and from sound and AR controllers found in the
 * scene, then hands it to a SettingsPanel. The panel, the backdrop and Escape can each close the
 * screen. Set, SelectControlTab and Refresh only forward to that panel, so they need LoadViews to
 * have run first.
 */
using SoldeTia.Bff.Client;
using Caliburn.Micro;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Training.Settings;
using Sydenor.Backend.User;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Sys.Sounds;
using Sydenor.UI.Training.AR;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Settings
{
    public class InRideSettingsScreen : UitkScreen, IScaling<DashboardScaling>
    {
        public override string AnalyticName => "settings";
        protected override bool ApplySafeRightOffset => true;
        SettingsPanel settingsPanel;


        public override void OnEscape()
        {
            Close();
        }

        protected override void Awake()
        {
            base.Awake();

            IsOverlayScreen = true;
        }

        protected override void LoadViews()
        {
            base.LoadViews();

            var settingsController =
                new SettingsController(IoC.Get<AppSettingsManager>(),
                    IoC.Get<IUserSettingsManager>(),
                    IoC.Get<DeviceSetManager>(),
                    IoC.Get<IFeatureFlagManager>(),
                    IoC.Get<IUserProfileManager>(),
                    IoC.Get<SydenorUrlProvider>(),
                    FindAnyObjectByType<SoundsController>(),
                    FindAnyObjectByType<TrainingARController>(),
                    IoC.Get<IBffMiscClient>(),
                    this);
            // Assigning ReScan lets the panel ask this screen to rebuild its navigation when the
            // panel's visible elements change.
            settingsPanel = new SettingsPanel(root.AssertQ("SettingsPanel"), settingsController, Close)
            {
                UpdateNavigation = ReScan
            };

            // Clicking outside the panel, on the backdrop, closes the screen the same way Escape
            // does.
            root.AssertQ("Backdrop").Clicked(Close);

            // Scans once after the panel and backdrop are set up, so navigation starts from the
            // finished layout.
            ReScan();
        }


        public void Set(TrainingScreenSettings settings, bool realityLevelModified)
        {
            settingsPanel.Set(settings, realityLevelModified);
        }

        public void SelectControlTab()
        {
            settingsPanel.SelectControlTab();
        }

        public void Refresh()
        {
            settingsPanel.Refresh();
        }

        #region Navigation

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            base.SetUpNavigation(navigation);

            // The panel becomes the default navigation target and adds its own nested navigation
            // inside this screen's setup.
            navigation.Default = settingsPanel;
            settingsPanel.NestedNavigation(navigation);
        }

        #endregion
    }
}
