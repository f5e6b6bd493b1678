/*
 * Runs a customization screen whose toggles switch parts of the climb ride-screen layout on or
 * off, above a non-interactive preview of those parts. Each toggle writes its setting at once
 * through a property backed by either the ride-screen customization manager, per variant, or the
 * user settings manager. Reload then re-reads every setting to sync the toggles and grey out
 * previews. LoadViews must build the elements before Init, because Init mocks the climb widget and
 * reloads. The done button runs the caller's callback and closes; escape closes without it.
 */
using System;
using Caliburn.Micro;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.User.Settings;
using Sydenor.Backend.User.Util;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Training.Customization;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.Climb.Customization
{
    public class ClimbWidgetCustomizationScreen : UitkScreen, IScaling<DashboardScaling>, IScaling
    {
        private IRideScreenCustomizationManager customizationManager;
        private IUserSettingsManager userSettingsManager;

        private Button doneButton;

        private VisualElement lapWidget;
        private VisualElement pauseWidget;
        private VisualElement kudosWidget;
        private VisualElement rideChatWidget;
        private ClimbWidget climbWidget;
        private VisualElement chatPreview;

        private Toggle routeNameToggle;
        private Toggle lapToggle;
        private Toggle pauseToggle;
        private Toggle kudosToggle;
        private Toggle climbsToggle;
        private Toggle rideChatToggle;

        private RideScreenVariant rideScreenVariant;
        private Action onChanged;
        /// <summary>
        /// Read once in Init; on every Reload it hides the ride chat button preview, its toggle row
        /// and the chat preview.
        /// </summary>
        private bool isUserMinor;

        /// <summary>
        /// Route name and lap live in the climb widget config, pause in the pause button config and
        /// climbs in the route climbs config, all keyed by rideScreenVariant. Each get asks the
        /// manager again, and each set changes one field through a callback.
        /// </summary>
        private bool RouteNameEnabled
        {
            get => customizationManager.GetClimbWidget(rideScreenVariant).RouteNameVisibility;
            set => customizationManager.SetClimbWidget(rideScreenVariant, x => { x.RouteNameVisibility = value; });
        }

        private bool LapEnabled
        {
            get => customizationManager.GetClimbWidget(rideScreenVariant).LapButtonVisibility;
            set => customizationManager.SetClimbWidget(rideScreenVariant, x => { x.LapButtonVisibility = value; });
        }

        private bool PauseEnabled
        {
            get => customizationManager.GetPauseButtonWidget(rideScreenVariant).PauseButtonVisibility;
            set => customizationManager.SetPauseButtonWidget(rideScreenVariant, x => { x.PauseButtonVisibility = value; });
        }

        /// <summary>
        /// Kudos is kept in local user settings and ride chat in remote settings, neither keyed by
        /// the screen variant.
        /// </summary>
        private bool KudosEnabled
        {
            get => userSettingsManager.GetLocalSettings().KudosEnabled;
            set => userSettingsManager.SaveLocalSettings(s => { s.KudosEnabled = value; });
        }

        private bool ClimbsEnabled
        {
            get => customizationManager.GetRouteClimbsWidget(rideScreenVariant).RouteClimbsVisibility;
            set => customizationManager.SetRouteClimbsWidget(rideScreenVariant, x => { x.RouteClimbsVisibility = value; });
        }

        private bool RideChatEnabled
        {
            get => userSettingsManager.GetRemoteSettings().RideChatEnabled;
            set => userSettingsManager.SaveRemoteSettings(s => { s.RideChatEnabled = value; });
        }

        public override string AnalyticName => "climb-widget-customization";

        public void Init(
            RideScreenVariant variant,
            Action onChangedAction)
        {
            rideScreenVariant = variant;
            onChanged = onChangedAction;

            // The properties above need these services, so Reload and the toggle callbacks depend
            // on Init having run.
            customizationManager = IoC.Get<IRideScreenCustomizationManager>();
            userSettingsManager = IoC.Get<IUserSettingsManager>();
            IUserProfile user = IoC.Get<IUserProfileManager>().GetUser();
            isUserMinor = user.IsMinor();

            ((ICustomizableMock)climbWidget).MockInit(rideScreenVariant);

            // climbWidget is created in LoadViews, so LoadViews must run before Init; MockInit
            // gives it preview values before Reload applies the stored settings.
            Reload();
        }

        protected override void LoadViews()
        {
            base.LoadViews();

            var widgetsBox = root.AssertQ("Widgets");
            lapWidget = widgetsBox.AssertQ("LapButtonWidget");
            pauseWidget = widgetsBox.AssertQ("PauseButtonWidget");
            kudosWidget =  widgetsBox.AssertQ("KudosSimpleButtonWidget");
            rideChatWidget = widgetsBox.AssertQ("RideChatButtonWidget");
            // Wrapped in ClimbWidget so Reload can notify it through ICustomizableAffected; the
            // other previews are plain elements styled by a class.
            climbWidget = new ClimbWidget(widgetsBox.AssertQ("ClimbWidget"));
            chatPreview = widgetsBox.AssertQ("ChatPreview");

            var optionsBox = root.AssertQ("OptionsBox");
            routeNameToggle = optionsBox.AssertQ("RouteName").AssertQ<Toggle>("Toggle");
            lapToggle = optionsBox.AssertQ("Lap").AssertQ<Toggle>("Toggle");
            pauseToggle = optionsBox.AssertQ("Pause").AssertQ<Toggle>("Toggle");
            kudosToggle = optionsBox.AssertQ("Kudos").AssertQ<Toggle>("Toggle");
            climbsToggle = optionsBox.AssertQ("Climbs").AssertQ<Toggle>("Toggle");
            rideChatToggle = optionsBox.AssertQ("RideChat").AssertQ<Toggle>("Toggle");

            doneButton = root.AssertQ<Button>("DoneButton");

            // Button is used for visualization only.
            lapWidget.DeactivateChildrenPicking();
            kudosWidget.DeactivateChildrenPicking();
            pauseWidget.DeactivateChildrenPicking();
            rideChatWidget.DeactivateChildrenPicking();
            lapWidget.AssertQ<Button>().focusable = false;
            kudosWidget.AssertQ<Button>().focusable = false;
            pauseWidget.AssertQ<Button>().focusable = false;
            rideChatWidget.AssertQ<Button>().focusable = false;
            climbWidget.Root.DeactivateChildrenPicking();

            // Each callback saves first and then reloads, so toggles and previews show the stored
            // value rather than just the clicked one.
            routeNameToggle.RegisterValueChangedCallback(evt =>
            {
                RouteNameEnabled = evt.newValue;
                Reload();
            });
            lapToggle.RegisterValueChangedCallback(evt =>
            {
                LapEnabled = evt.newValue;
                Reload();
            });
            pauseToggle.RegisterValueChangedCallback(evt =>
            {
                PauseEnabled = evt.newValue;
                Reload();
            });
            kudosToggle.RegisterValueChangedCallback(evt =>
            {
                KudosEnabled = evt.newValue;
                Reload();
            });
            climbsToggle.RegisterValueChangedCallback(evt =>
            {
                ClimbsEnabled = evt.newValue;
                Reload();
            });
            rideChatToggle.RegisterValueChangedCallback(evt =>
            {
                RideChatEnabled = evt.newValue;
                Reload();
            });
            doneButton.Clicked(Finish);
        }

        private void Reload()
        {
            // SetValueWithoutNotify keeps these writes from firing the value-changed callbacks,
            // which would otherwise save and reload again.
            routeNameToggle.SetValueWithoutNotify(RouteNameEnabled);
            bool lapEnabled = LapEnabled;
            // The "disabled" class only restyles the preview, which stays displayed; the
            // minor-user case below hides elements through SetDisplay instead.
            lapWidget.EnableInClassList("disabled", !lapEnabled);
            lapToggle.SetValueWithoutNotify(lapEnabled);
            bool pauseEnabled = PauseEnabled;
            pauseWidget.EnableInClassList("disabled", !pauseEnabled);
            pauseToggle.SetValueWithoutNotify(pauseEnabled);
            bool kudosEnabled = KudosEnabled;
            kudosWidget.EnableInClassList("disabled", !kudosEnabled);
            kudosToggle.SetValueWithoutNotify(kudosEnabled);
            bool rideChatEnabled = RideChatEnabled;
            rideChatWidget.EnableInClassList("disabled", !rideChatEnabled);
            rideChatToggle.SetValueWithoutNotify(rideChatEnabled);
            // The chat preview follows the ride chat setting and has no toggle of its own.
            chatPreview.EnableInClassList("disabled", !rideChatEnabled);

            // Applied on every Reload, although isUserMinor does not change after Init.
            rideChatWidget.SetDisplay(!isUserMinor);
            rideChatToggle.parent.SetDisplay(!isUserMinor);
            chatPreview.SetDisplay(!isUserMinor);

            // Route name and climbs set no class here; after this line the climb widget is
            // notified through ICustomizableAffected.
            climbsToggle.SetValueWithoutNotify(ClimbsEnabled);
            ((ICustomizableAffected)climbWidget).OnCustomizeUpdate();
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            // Focus starts on the done button. The preview buttons were made unfocusable in
            // LoadViews, so this query leaves them out.
            navigation.Default = doneButton;
            root
                .Query()
                .Where(x => x.focusable)
                .ToList()
                .ForEach(x => x.Navigation(navigation)
                    .Left(root)
                    .Right(root)
                    .Up(root)
                    .Down(root));
        }

        /// <summary>
        /// Escape closes without invoking onChanged, but any settings changed by toggles are
        /// already saved.
        /// </summary>
        public override void OnEscape() => Close();

        private void Finish()
        {
            // onChanged may be null; it runs before Close.
            onChanged?.Invoke();
            Close();
        }
    }
}
