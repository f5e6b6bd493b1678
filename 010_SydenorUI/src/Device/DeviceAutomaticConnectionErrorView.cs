/*
 * Shows the failure state when no trainer was found: an error illustration, a message and a
 * secondary button for choosing a device manually. The button's click is added through
 * OnClick.AddListener and forwards to SelectManuallyButtonAction, which the owning screen assigns.
 * Layout stacks the three children in one centered column starting at the view's vertical middle.
 */
using System;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Sys.RemoteAnalytics;
using PeldaRia.UI;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UI;

namespace Sydenor.UI.Device
{
	public class DeviceAutomaticConnectionErrorView : UIView
	{
		private const float VerticalSpace = 32f;

		private UIImage image;

		private UILabel label;

		public UIButton SelectManuallyButton;

		public Action SelectManuallyButtonAction { get; set; }

		protected override void Initialize()
		{
			base.Initialize();
			this.GetAnalytics().GetViewTypeAnalyticEvent("DeviceAutomaticConnectionErrorView").SendAsync().AsyncCall(null, null, "Initialize", "/Volumes/Data/jenkins/workspace/SydenorApp/Release/Windows/Assets/Scripts/UI/Device/DeviceAutomaticConnectionErrorView.cs");
			image = UIRect.Create<UIImage>(base.transform, "image");
			image.Size = new Vector2(200f, 200f);
			image.Sprite = Resources.Load<Sprite>("Images/Workouts/ilu-empty-state-error");
			image.PreserveAspect = true;
			label = LabelFactory.Create(base.transform, I18n.Other.Get("deviceAutoConnectErrorMessage"), 28, FontTypeFace.Proportional);
			label.name = "label";
			label.Font = Fonts.WorkSansBold;
			// The label is trimmed only here; LayoutChildren moves it without resizing it, so its
			// size follows this text.
			label.TrimSize();
			SelectManuallyButton = ButtonFactory.CreateOnBoardingSecondary(base.transform, I18n.Other.Get("deviceAutoConnectButtonSelectManually"), "SelectManuallyButton");
			SelectManuallyButton.OnClick.AddListener(delegate
			{
				SelectManuallyButtonAction?.Invoke();
			});
			SelectManuallyButton.GetAnalytics().Init("AutoconnectUnsuccessful_SelectManually", "DeviceAutomaticConnectionErrorView_SelectManuallyButton");
		}

		protected override void LayoutChildren()
		{
			base.LayoutChildren();
			// The image's bottom edge sits on the vertical midpoint, and the label and button
			// follow with 32 gaps on the same center line. Example: height 1080 puts the image at
			// 340..540 and the label top at 572.
			image.CenterX = base.Width * 0.5f;
			image.Bottom = base.Height * 0.5f;
			label.Top = image.Bottom + VerticalSpace;
			label.CenterX = image.CenterX;
			SelectManuallyButton.Top = label.Bottom + VerticalSpace;
			SelectManuallyButton.CenterX = label.CenterX;
		}
	}
}
