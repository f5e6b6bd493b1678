/*
 * Adds focus navigation to the screen by rebuilding a navigation graph after every state change,
 * covering only the buttons of the visible view. Each per-view builder returns false when its view
 * is hidden. Because the || chain stops at the first one that builds, and the Show methods hide
 * the other views, one graph is produced per change.
 */
using Sydenor.UI.Common.Navigation;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Device
{
	public class DeviceAutomaticConnectionScreenDesktop : DeviceAutomaticConnectionScreenBase
	{
		private UINavigation navigation;

		protected override void Initialize()
		{
			base.Initialize();
			navigation = AddComponent<UINavigation>();
		}

		protected override void Start()
		{
			base.Start();
			UpdateNavigation();
		}

		public override void ShowConnectingView()
		{
			base.ShowConnectingView();
			UpdateNavigation();
		}

		public override void ShowConnectedView(string deviceName)
		{
			base.ShowConnectedView(deviceName);
			UpdateNavigation();
		}

		public override void ShowErrorView()
		{
			base.ShowErrorView();
			UpdateNavigation();
		}

		private void UpdateNavigation()
		{
			// When navigation is disabled, the previous graph is left as it was.
			if (!navigation.enabled)
			{
				return;
			}
			// Clearing first drops nodes of buttons that are now hidden.
			navigation.Clear();
			if (UpdateNavigationConnectingView() || UpdateNavigationConnectedView() || UpdateNavigationErrorView())
			{
				navigation.UpdateTopology();
			}
		}

		private bool UpdateNavigationConnectingView()
		{
			if (ConnectingView.Hidden)
			{
				return false;
			}
			// Two nodes: left or down from close reaches skip, right or up from skip returns to
			// close, and skip holds default focus.
			Node closeNode = navigation.Add(CloseButton.ButtonComponent);
			Node skipSearchNode = navigation.Add(ConnectingView.SkipSearchButton.ButtonComponent);
			closeNode.Left(skipSearchNode).Down(skipSearchNode);
			skipSearchNode.Right(closeNode).Up(closeNode);
			navigation.Default = skipSearchNode;
			return true;
		}

		private bool UpdateNavigationConnectedView()
		{
			if (ConnectedView.Hidden)
			{
				return false;
			}
			// Three nodes: down from close reaches continue, left from continue reaches manual
			// selection, up from either returns to close, and continue holds default focus.
			Node closeNode = navigation.Add(CloseButton.ButtonComponent);
			Node continueNode = navigation.Add(ConnectedView.ConnectedContinueButton.ButtonComponent);
			Node selectManuallyNode = navigation.Add(ConnectedView.SelectManuallyButton.ButtonComponent);
			closeNode.Down(continueNode);
			continueNode.Left(selectManuallyNode).Up(closeNode);
			selectManuallyNode.Right(continueNode).Up(closeNode);
			navigation.Default = continueNode;
			return true;
		}

		private bool UpdateNavigationErrorView()
		{
			if (ErrorView.Hidden)
			{
				return false;
			}
			// Mirrors the connecting view's graph, with the manual-selection button in place of
			// skip as the default focus.
			Node closeNode = navigation.Add(CloseButton.ButtonComponent);
			Node selectManuallyNode = navigation.Add(ErrorView.SelectManuallyButton.ButtonComponent);
			closeNode.Left(selectManuallyNode).Down(selectManuallyNode);
			selectManuallyNode.Right(closeNode).Up(closeNode);
			navigation.Default = selectManuallyNode;
			return true;
		}
	}
}
