/*
 * Hosts the three state views of the automatic connection flow on one screen and switches between
 * them. Awake attaches the controller, and Initialize binds each view's button actions and the
 * close button to that controller's methods. Each Show method makes exactly one view visible and
 * re-initializes the close button's analytics with identifiers for that state. Every view is sized
 * to the full screen.
 */
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Screens;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Sys.RemoteAnalytics;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Device
{
	public class DeviceAutomaticConnectionScreenBase : BaseScreen, IScaling<DashboardScaling>, IScaling
	{
		private DeviceAutomaticConnectionScreenController controller;

		protected UIButton CloseButton;

		protected DeviceAutomaticConnectionConnectedView ConnectedView;

		protected DeviceAutomaticConnectionConnectingView ConnectingView;

		protected DeviceAutomaticConnectionErrorView ErrorView;

		protected override void Awake()
		{
			base.Awake();
			// Initialize dereferences controller when binding the button actions, so this
			// component must already exist when Initialize runs.
			controller = AddComponent<DeviceAutomaticConnectionScreenController>();
		}

		protected override void Initialize()
		{
			base.Initialize();
			CreateBackgroundImage();
			ConnectingView = UIRect.Create<DeviceAutomaticConnectionConnectingView>(base.transform);
			// The method group binds to this controller instance; both manual-selection buttons
			// and the skip button share the same handler.
			ConnectingView.SelectManuallyButtonAction = controller.SkipSelectManually;
			ConnectedView = UIRect.Create<DeviceAutomaticConnectionConnectedView>(base.transform);
			ConnectedView.SelectManuallyButtonAction = controller.SkipSelectManually;
			ConnectedView.ConnectedContinueButtonAction = delegate
			{
				controller.StartFirstRide();
			};
			ErrorView = UIRect.Create<DeviceAutomaticConnectionErrorView>(base.transform);
			ErrorView.SelectManuallyButtonAction = controller.SkipSelectManually;
			CloseButton = ButtonFactory.Design3.Create(base.transform, "CloseButton", ButtonStyles.Close.LargeDark, null, Resources.Load<Sprite>("Images/Design3/icon-no"),
                action: controller.Close);
		}

		protected override void LayoutChildren()
		{
			base.LayoutChildren();
			ConnectingView.Size = base.Size;
			ConnectedView.Size = base.Size;
			ErrorView.Size = base.Size;
			// The close button is centered 88 in from the right edge at y 88; for a width of 1920
			// that is (1832, 88).
			CloseButton.Center = new Vector2(base.Width - 88f, 88f);
		}

		public virtual void ShowConnectingView()
		{
			CloseButton.GetAnalytics().Init("Autoconnecting_ExitScreen", "DeviceAutomaticConnectionScreenConnecting_CloseButton");
			ConnectingView.Hidden = false;
			ConnectedView.Hidden = true;
			ErrorView.Hidden = true;
		}

		public virtual void ShowConnectedView(string deviceName)
		{
			CloseButton.GetAnalytics().Init("CongratulationsReadyToRide_ExitScreen", "DeviceAutomaticConnectionScreenConnected_CloseButton");
			ConnectingView.Hidden = true;
			ConnectedView.Hidden = false;
			ErrorView.Hidden = true;
			// SetDevice runs after unhiding and flags its own relayout, so the name is laid out on
			// the next pass.
			ConnectedView.SetDevice(deviceName);
		}

		public virtual void ShowErrorView()
		{
			CloseButton.GetAnalytics().Init("AutoconnectUnsuccessful_ExitScreen", "DeviceAutomaticConnectionScreenError_CloseButton");
			ConnectingView.Hidden = true;
			ConnectedView.Hidden = true;
			ErrorView.Hidden = false;
		}
	}
}
