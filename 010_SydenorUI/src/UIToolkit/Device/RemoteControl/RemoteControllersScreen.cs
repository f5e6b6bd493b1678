/*
 * Shows the connected HID remote devices as a list of rows, or an empty state when there are none,
 * along with buttons to close, to open button setup and to open system settings. Rows are built
 * from RemoteControllersScreenController.GetDevices. While enabled, the controller listens to
 * InputController and calls HandleDevicesChanged on every remote update, which rebuilds the rows
 * and rescans. SetUpNavigation keeps focus inside the screen and chains the device rows between
 * the close and setup buttons. The background, the close button and Escape all close the overlay.
 */
using System.Collections.Generic;
using Sydenor.UI.Common;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Input;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Settings;
using PeldaRia.Common;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Device.RemoteControl
{
    public class RemoteControllersScreen : UitkScreen, IScaling<DashboardScaling>
    {
        [Header("Templates")]
        [SerializeField] private VisualTreeAsset deviceRowAsset;

        private RemoteControllersScreenController controllerScreen;
        private VisualElement clickBackground;
        private Button closeButton;
        private VisualElement devicesContainer;
        private VisualElement emptyState;
        private Button setupButtonsBtn;
        private Button systemSettingsBtn;
        /// <summary>
        /// Row root elements in display order, cleared and refilled together with devicesContainer
        /// by PopulateDevices; SetUpNavigation links them by index, so this order must match the
        /// visual order.
        /// </summary>
        private readonly List<VisualElement> deviceRowButtons = new();

        public override string AnalyticName => "remote-controllers-panel";
        protected override bool ApplySafeRightOffset => true;

        protected override UitkScreenController CreateController()
        {
            // The field is assigned as the controller is created; LoadViews binds the setup and
            // system-settings buttons to controllerScreen methods, so it relies on this having run
            // first.
            return controllerScreen = gameObject.AddComponent<RemoteControllersScreenController>();
        }

        protected override void Awake()
        {
            base.Awake();
            IsOverlayScreen = true;
        }

        protected override void LoadViews()
        {
            base.LoadViews();
            clickBackground = root.AssertQ("ClickBackground");
            closeButton = root.AssertQ<Button>("CloseButton");
            devicesContainer = root.AssertQ("DevicesContainer");
            emptyState = root.AssertQ("EmptyState");
            setupButtonsBtn = root.AssertQ<Button>("SetupButtonsBtn");
            systemSettingsBtn = root.AssertQ<Button>("SystemSettingsBtn");

            // The system-settings button, its description and the footer separator are switched to
            // visible only on tvOS; on other platforms they keep the display the template gives
            // them.
            if (Platform.IsTvOs)
            {
                systemSettingsBtn.style.display = DisplayStyle.Flex;
                root.AssertQ<Label>("SystemSettingsDesc").style.display = DisplayStyle.Flex;
                root.AssertQ("FooterSection").AssertQ("Separator").style.display = DisplayStyle.Flex;
            }

            clickBackground.Clicked(Close, "navigation/exit-background");
            closeButton.Clicked(Close, "navigation/close-button");
            setupButtonsBtn.Clicked(controllerScreen.OpenSetupButtons, "navigation/setup-buttons");
            systemSettingsBtn.Clicked(controllerScreen.OpenSystemSettings, "navigation/system-settings");

            PopulateDevices();
        }

        public override void OnEscape()
        {
            Close();
        }

        public void HandleDevicesChanged()
        {
            PopulateDevices();
            // ReScan comes after the rebuild, so deviceRowButtons already holds the new rows when
            // navigation is linked.
            ReScan();
        }

        private void PopulateDevices()
        {
            // Both the rows and the navigation list are emptied, so repeated calls from
            // HandleDevicesChanged replace rows instead of adding duplicates.
            devicesContainer.Clear();
            deviceRowButtons.Clear();

            var devices = RemoteControllersScreenController.GetDevices();
            bool isEmpty = devices.Count == 0;

            // Exactly one of the two is visible: with zero devices only the empty state shows, and
            // otherwise only the list.
            emptyState.style.display = isEmpty ? DisplayStyle.Flex : DisplayStyle.None;
            devicesContainer.style.display = isEmpty ? DisplayStyle.None : DisplayStyle.Flex;

            foreach (var device in devices)
            {
                var row = deviceRowAsset.Instantiate();
                var rowRoot = row.Q<VisualElement>("DeviceRow");

                // Only a HidRemoteDevice whose type is Keyboard gets the keyboard icon; every
                // other device, including any that is not a HidRemoteDevice, gets the controller
                // icon.
                var isKeyboard = device is HidRemoteDevice hidDevice && hidDevice.HidDeviceType == HidDeviceType.Keyboard;
                var iconPath = isKeyboard
                    ? "Images/Design3/icon-keyboard"
                    : "Images/Design3/icon-controller";

                var icon = rowRoot.Q<VisualElement>("DeviceIcon");
                icon.style.backgroundImage = new StyleBackground(Resources.Load<Sprite>(iconPath));
                icon.style.unityBackgroundImageTintColor = new StyleColor(Colors.Design3.Text.Default);

                var deviceName = rowRoot.Q<Label>("DeviceName");
                deviceName.text = device.Name;

                rowRoot.Clicked(() =>
                {
                    Debug.Log($"Selected device: {device.Name}");
                }, $"device-selection/{device.Name}");

                devicesContainer.Add(row);
                // The inner DeviceRow element is stored rather than the instantiated template
                // container, and it is what navigation targets.
                deviceRowButtons.Add(rowRoot);
            }
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            base.SetUpNavigation(navigation);

            // Lock navigation: all focusable elements stay within RemoteControllersScreen
            foreach (var bg in root.Query().Where(x => x.focusable).ToList())
            {
                bg.Navigation(navigation).
                    Left(root).
                    Right(root).
                    Up(root).
                    Down(root);
            }

            // Example with three rows: row 0 goes Up to closeButton and Down to row 1, row 1 goes
            // Up to row 0 and Down to row 2, and row 2 goes Down to setupButtonsBtn. These Up/Down
            // links are assigned after the lock loop.
            if (deviceRowButtons.Count > 0)
            {
                navigation.Default = deviceRowButtons[0];

                for (int i = 0; i < deviceRowButtons.Count; i++)
                {
                    var nav = deviceRowButtons[i].Navigation(navigation);
                    nav.Up(i == 0 ? closeButton : deviceRowButtons[i - 1]);
                    nav.Down(i == deviceRowButtons.Count - 1 ? setupButtonsBtn : deviceRowButtons[i + 1]);
                }
            }
            else
            {
                navigation.Default = setupButtonsBtn;
            }

            // On tvOS close and setup wrap only to each other. Elsewhere close, setup and system
            // settings form a three-step vertical cycle.
            closeButton.Navigation(navigation).
                Down(setupButtonsBtn).
                Up(Platform.IsTvOs ? setupButtonsBtn : systemSettingsBtn);

            setupButtonsBtn.Navigation(navigation).
                Up(closeButton).
                Down(Platform.IsTvOs ? closeButton : systemSettingsBtn);

            if (!Platform.IsTvOs)
            {
                systemSettingsBtn.Navigation(navigation).
                    Up(setupButtonsBtn).
                    Down(closeButton);
            }
        }
    }

    /// <summary>
    /// Connects InputController's remote updates to the screen and performs the screen's outward
    /// actions.
    /// </summary>
    public class RemoteControllersScreenController : UitkScreenController
    {
        private RemoteControllersScreen screen;

        protected override void Awake()
        {
            base.Awake();
            screen = baseScreen as RemoteControllersScreen;
        }

        protected void OnEnable()
        {
            // Subscribed only while enabled, so updates reach the screen only while this component
            // is active.
            InputController.Instance.OnRemotesUpdated += HandleRemotesUpdated;
        }

        protected void OnDisable()
        {
            // Instance is checked because it can already be gone when this component is disabled.
            if (InputController.Instance != null)
            {
                InputController.Instance.OnRemotesUpdated -= HandleRemotesUpdated;
            }
        }

        private void HandleRemotesUpdated(IReadOnlyList<IRemoteDeviceData> devices)
        {
            // The passed list is ignored, because the screen queries the devices again through
            // GetDevices. The null-conditional covers a baseScreen that was not a
            // RemoteControllersScreen.
            screen?.HandleDevicesChanged();
        }

        public static IReadOnlyList<IRemoteDeviceData> GetDevices()
        {
            // Only devices with the Hid connection type are listed.
            return InputController.Instance.GetConnectedDevices(RemoteDeviceConnectionType.Hid);
        }

        public void OpenSystemSettings()
        {
            // The ms-settings:bluetooth URI is handed to Application.OpenURL.
            Application.OpenURL("ms-settings:bluetooth");
        }

        public void OpenSetupButtons()
        {
            // A new settings screen is created, switched to its controls tab and pushed onto the
            // screen stack above this one.
            var controlsTab = UitkScreensManager.Instance.InstantiateScreen<InRideSettingsScreen>();
            controlsTab.SelectControlTab();
            Screens.Push(controlsTab);
        }
    }
}
