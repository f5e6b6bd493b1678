/*
 * Builds the success panel shown once a trainer has been found automatically. The panel has a
 * logo, a headline, a message, a tinted card and a bottom strip. The card holds the trainer icon,
 * the device name and a "connected" indicator; the strip holds a manual-selection hint, a text
 * button and a continue button. Initialize creates every child and hands both button clicks to
 * settable Action properties, so the owning screen decides what a click does. SetDevice writes the
 * name and requests a relayout. LayoutChildren then uses a side-by-side arrangement on mobile and
 * a single centered column elsewhere.
 */
using System;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Sys.RemoteAnalytics;
using PeldaRia.Common;
using PeldaRia.UI;
using PeldaRia.Utils.Threading;
using UnityEngine;

namespace Sydenor.UI.Device
{
	public class DeviceAutomaticConnectionConnectedView : UIView
	{
		private const string WifiIconPath = "Images/Design3/icon-wifi-3";

		private const string SydenorLogoPath = "Images/sydenorLogoSmall";

		private const string ConnectTrainerPath = "Images/Design3/icon-ride-trainer";

		private UIImageLabel connectedLabel;

		private UIView deviceBackground;

		private UILabel deviceLabel;

		private UILabel headlineLabel;

		private UIImage iconConnected;

		private UIImage logoImage;

		private UILabel messageLabel;

		private UIView bottomWrapper;

		private UILabel connectManuallyHint;

		public UIButton ConnectedContinueButton;

		public UIButton SelectManuallyButton;

		/// <summary>
		/// Read at click time by ConnectedContinueButton's delegate through ?.Invoke, so it may be
		/// assigned after Initialize, and a click while it is null does nothing.
		/// </summary>
		public Action ConnectedContinueButtonAction { get; set; }

		public Action SelectManuallyButtonAction { get; set; }


		protected override void Initialize()
		{
			base.Initialize();
			// Reports that this view type was created; the send is started asynchronously and
			// Initialize does not wait for it.
			this.GetAnalytics().GetViewTypeAnalyticEvent("DeviceAutomaticConnectionConnectedView").SendAsync().AsyncCall(null, null, "Initialize", "/Volumes/Data/jenkins/workspace/SydenorApp/Release/Windows/Assets/Scripts/UI/Device/DeviceAutomaticConnectionConnectedView.cs");
			logoImage = UIRect.Create<UIImage>(base.transform, "logoImage");
			logoImage.Sprite = Resources.Load<Sprite>(SydenorLogoPath);
			logoImage.Size = new Vector2(238f, 34f);
			headlineLabel = LabelFactory.Design3.Create(base.transform, "headlineLabel", LabelStyles.Display72, Colors.Design3.Text.Default, I18n.Get("DeviceAutoConnectConnectedHeadline").ToUpper());
			headlineLabel.Alignment = TextAnchor.MiddleLeft;
			messageLabel = LabelFactory.Design3.Create(base.transform, "messageLabel", LabelStyles.Text32Bold, Colors.Design3.Text.Muted, I18n.Get("DeviceAutoConnectConnectedMessage"));
			messageLabel.Alignment = TextAnchor.MiddleLeft;
			deviceBackground = UIRect.Create<UIView>(base.transform, "deviceBackground");
			deviceBackground.BackgroundColor = Colors.Design3.Background.Subtle;
			// Parented to deviceBackground rather than the view, so the positions set in
			// LayoutChildren are relative to the card.
			iconConnected = UIRect.Create<UIImage>(deviceBackground.transform, "logoImage");
			iconConnected.Sprite = Resources.Load<Sprite>(ConnectTrainerPath);
			iconConnected.PreserveAspect = true;
			iconConnected.Size = new Vector2(78f, 78f);
			iconConnected.Color = Colors.Design3.Icon.Inactive;
			deviceLabel = LabelFactory.Design3.Create(deviceBackground.transform, "deviceLabel", LabelStyles.Text32Bold, Colors.Design3.Text.Default);
			// Combines the wifi icon and the indicator text in one label; the icon is then sized
			// and tinted the same green as the text.
			connectedLabel = LabelFactory.Design3.CreateImageLabel(deviceBackground.transform, "connectedLabel", LabelStyles.Text20, 
                Colors.Design3.NonContextual.Eucalyptus.Default, I18n.Other.Get("deviceAutoConnectConnectedIndicator"), Resources.Load<Sprite>(WifiIconPath));
			connectedLabel.Image.Size = new Vector2(32f, 32f);
			connectedLabel.Image.Color = Colors.Design3.NonContextual.Eucalyptus.Default;
			bottomWrapper = UIRect.Create<UIView>(base.transform, "bottomWrapper");
			bottomWrapper.BackgroundColor = Colors.Design3.Background.Canvas;
			connectManuallyHint = LabelFactory.Design3.Create(base.transform, "connectManuallyHint", LabelStyles.Text20Bold, Colors.Design3.Text.Muted, I18n.Get("AutoscanConnectedWouldYou"));
			// The delegate forwards to SelectManuallyButtonAction, so the owner can rebind the
			// click without touching the button.
			SelectManuallyButton = ButtonFactory.Design3.Create(base.transform, "SelectManuallyButton", ButtonStyles.TextButton, I18n.Other.Get("autoscanCheckManualScanButton").ToUpper(), action: delegate
			{
				SelectManuallyButtonAction?.Invoke();
			});
			SelectManuallyButton.GetAnalytics().Init("CongratulationsReadyToRide_SelectManually", "DeviceAutomaticConnectionConnectedView_SelectManuallyButton");
			ConnectedContinueButton = ButtonFactory.Design3.Create(base.transform, "ConnectedContinueButton", ButtonStyles.Accent.Large, I18n.Get("DeviceAutoConnectButtonLetsStart"), action: delegate
			{
				ConnectedContinueButtonAction?.Invoke();
			});
			ConnectedContinueButton.GetAnalytics().Init("CongratulationsReadyToRide_LetsBegin", "DeviceAutomaticConnectionConnectedView_ConnectedContinueButton");
		}

		/// <summary>
		/// Trims the label to fit the new name and flags a relayout so the card contents re-center
		/// around it; LayoutChildren trims the label again, so calling this before layout is
		/// enough.
		/// </summary>
		public void SetDevice(string deviceName)
		{
			deviceLabel.Text = deviceName;
			deviceLabel.TrimSize();
            NeedsLayoutChildren = true;
		}

		protected override void LayoutChildren()
		{
			base.LayoutChildren();
			logoImage.Top = 59f;
			logoImage.Left = 40f;
			connectedLabel.TrimSize();
			deviceLabel.TrimSize();
			// The card has a fixed 480x366 size, and everything inside it is centered against that
			// size.
			deviceBackground.Size = new Vector2(480f, 366f);
			// On mobile, headline and message are capped at 720 wide, left-aligned at 40, and
			// centered vertically as a pair; the card sits 60 from the right edge. Example: height
			// 1080, headline 80, message 40 gives headline top (1080 - 144) / 2 = 468 and message
			// top 468 + 80 + 24 = 572.
			if (Platform.IsMobile)
			{
				headlineLabel.TrimSize(720f);
				messageLabel.TrimSize(720f);
				headlineLabel.Left = 40f;
				headlineLabel.Top = (base.Height - (headlineLabel.Height + 24f + messageLabel.Height)) / 2f;
				messageLabel.Left = headlineLabel.Left;
				messageLabel.Top = headlineLabel.Bottom + 24f;
				deviceBackground.Right = base.Width - 60f;
				deviceBackground.CenterY = base.Height / 2f;
			}
			else
			{
				// Elsewhere, everything is stacked in one centered column: the headline 40 below
				// the logo, the message 24 below it, and the card 56 below the message.
				headlineLabel.TrimSize();
				messageLabel.TrimSize();
				connectedLabel.TrimSize();
				headlineLabel.CenterX = base.Width / 2f;
				headlineLabel.Top = logoImage.Bottom + 40f;
				messageLabel.CenterX = base.Width / 2f;
				messageLabel.Top = headlineLabel.Bottom + 24f;
				deviceBackground.CenterX = base.Width / 2f;
				deviceBackground.Top = messageLabel.Bottom + 56f;
			}
			iconConnected.CenterX = deviceBackground.Width / 2f;
			// The icon's top is half of the card height minus the three children's heights.
			// Example: (366 - (78 + 40 + 32)) / 2 = 108, then the name goes 40 below the icon and
			// the indicator 16 below the name.
			iconConnected.Top = (deviceBackground.Height - (iconConnected.Height + deviceLabel.Height + connectedLabel.Height)) / 2f;
			deviceLabel.CenterX = deviceBackground.Width / 2f;
			deviceLabel.Top = iconConnected.Bottom + 40f;
			connectedLabel.Top = deviceLabel.Bottom + 16f;
			connectedLabel.CenterX = deviceBackground.Width / 2f;
			// The strip spans the width minus 80 with 40 side margins, is 136 high, and ends 40
			// above the view's bottom.
			bottomWrapper.Width = base.Width - 80f;
			bottomWrapper.Left = 40f;
			bottomWrapper.Height = 136f;
			bottomWrapper.Bottom = base.Height - 40f;
			connectManuallyHint.TrimSize();
			// The hint and the manual button are stacked and vertically centered as a pair inside
			// the strip, inset 40 from its left. The continue button is centered vertically on the
			// strip and inset 40 from its right.
			connectManuallyHint.Top = bottomWrapper.Top + (bottomWrapper.Height - (connectManuallyHint.Height + SelectManuallyButton.Height)) / 2f;
			connectManuallyHint.Left = bottomWrapper.Left + 40f;
			SelectManuallyButton.Top = connectManuallyHint.Bottom;
			SelectManuallyButton.Left = connectManuallyHint.Left;
			ConnectedContinueButton.CenterY = bottomWrapper.CenterY;
			ConnectedContinueButton.Right = bottomWrapper.Right - 40f;
		}
	}
}
