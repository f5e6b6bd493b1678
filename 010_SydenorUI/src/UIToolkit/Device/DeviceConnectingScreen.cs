/*
 * Shows an overlay while devices connect and offers only a way to cancel. CreateScreen
 * instantiates the screen through the screens manager and stores the caller's callback. The cancel
 * button and Escape both run Cancel, which invokes that callback if one is set and then closes the
 * screen.
 */
using System;

using Sydenor.UI.UIToolkit.Common.Navigation;

using UnityEngine;
using UnityEngine.UIElements;

using Button = UnityEngine.UIElements.Button;
using Screen = UnityEngine.Device.Screen;
using Sydenor.UI.Common.Screens;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;

namespace Sydenor.UI.UIToolkit.Device
{
    public class DeviceConnectingScreen : UitkScreen, IScaling<DashboardScaling>
    {
        private Button cancelButton;

        public override string AnalyticName => "devices-connecting-screen";

        public Action CancelAction { get; set; }

        public static DeviceConnectingScreen CreateScreen(Action cancelAction)
        {
            var screen = UitkScreensManager.Instance.InstantiateScreen<DeviceConnectingScreen>();
            screen.CancelAction = cancelAction;
            return screen;
        }

        protected override void Awake()
        {
            base.Awake();
            IsOverlayScreen = true;
        }

        protected override void LoadViews()
        {
            base.LoadViews();

            cancelButton = root.AssertQ<Button>("CancelButton");
            cancelButton.Clicked(Cancel, "cancel");
        }

        public override void OnEscape()
        {
            Cancel();
        }

        private void Cancel()
        {
            // The callback runs before Close, so the caller acts while the screen is still open.
            CancelAction?.Invoke();
            Close();
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            // The cancel button is the only element bound here, so it takes default focus.
            navigation.Default = cancelButton;
        }
    }
}
