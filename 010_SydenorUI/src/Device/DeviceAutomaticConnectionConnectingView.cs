/*
 * Shows the waiting state while the automatic scan runs. It has a background texture, a pulsing
 * animation, a centered trainer icon, a status label and a skip button. The skip button only
 * forwards to SelectManuallyButtonAction, which the owning screen assigns. Layout centers the icon
 * and the 900-square animation on the same point, hangs the label below the icon, and pins the
 * skip button near the bottom.
 */
using System;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Sys.RemoteAnalytics;
using PeldaRia.UI;
using PeldaRia.Utils.Threading;
using UnityEngine;

namespace Sydenor.UI.Device
{
	public class DeviceAutomaticConnectionConnectingView : UIView
	{
		private const string BackgroundImagePath = "Images/Design3/background";

		private const string AnimationController = "Images/Design3/PulsingAnimation/AnimationController";

		private const float AnimationSize = 900f;

		private const float ImageSize = 120f;

		private const float SkipButtonBottomInset = 80f;
		
		private const float ConnectingLabelImageMargin = 40f;

		private UINavigation navigation;

		private UIRawImage circleAnimation;
		
		private UILabel autoConnectingLabel;

		private UIRawImage image;

		private UIRawImage backgroundImage;

		public SimpleButton SkipSearchButton;

		private AutoscanScreenController Controller { get; set; }
		
		public Action SelectManuallyButtonAction { get; set; }
		
		protected override void Initialize()
		{
			base.Initialize();
			this.GetAnalytics().GetViewTypeAnalyticEvent("DeviceAutomaticConnectionConnectingView").SendAsync().AsyncCall(null, null, "Initialize", "/Volumes/Data/jenkins/workspace/SydenorApp/Release/Windows/Assets/Scripts/UI/Device/DeviceAutomaticConnectionConnectingView.cs");
			CreateBackgroundImage();
			circleAnimation = UIRect.Create<UIRawImage>(base.transform, "circleAnimation");
			// The pulse is played by a Unity Animator whose controller is loaded from Resources;
			// nothing in this class starts, stops or advances it.
			circleAnimation.AddComponent<Animator>().runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>(AnimationController);
			image = UIRect.Create<UIRawImage>(base.transform, "image");
			image.Texture = Resources.Load<Texture>("Images/Design3/icon-ride-trainer");
			autoConnectingLabel =
				LabelFactory.Design3.Create(
					base.transform, 
					"autoConnectingLabel", 
					LabelStyles.Uppercase24, 
					Colors.Design3.Text.Default,
					I18n.Get("AutoConnectScreenAutoConnecting"));
			SkipSearchButton = ButtonFactory.Design3.Create(
				base.transform, "SkipSearchButton", 
				ButtonStyles.Tertiary.Large, 
				I18n.Get("AutoConnectScreenSkip"), 
				action: delegate
				{
					// A null action makes the click a no-op.
					SelectManuallyButtonAction?.Invoke();
				});
			SkipSearchButton.GetAnalytics().Init("Autoconnecting_SkipAndSelectManually", "DeviceAutomaticConnectionConnectingView_SkipAndSelectManuallyButton");
		}

		protected override void LayoutChildren()
		{
			base.LayoutChildren();
			// The icon and the animation share the view's center, so the 900 pulse surrounds the
			// 120 icon. Example: a 1920x1080 view puts the icon at 900..1020 by 480..600 and the
			// label top at 640.
			image.Size = new Vector2(ImageSize, ImageSize);
			image.Center = base.Size / 2f;
			autoConnectingLabel.TrimSize();
			autoConnectingLabel.CenterX = base.Width / 2f;
			autoConnectingLabel.Top = image.Bottom + ConnectingLabelImageMargin;
			// The width is taken from the button's preferred size before centering, so long
			// translations stay centered; its bottom sits 80 above the view's bottom.
			SkipSearchButton.SetPreferredWidth();
			SkipSearchButton.CenterX = base.Width / 2f;
			SkipSearchButton.Bottom = base.Height - SkipButtonBottomInset;
			circleAnimation.Height = AnimationSize;
			circleAnimation.Width = AnimationSize;
			circleAnimation.Center = base.Size / 2f;
		}
		
        /// <summary>
        /// Virtual so a subclass can supply another background. SetAsFirstSibling places it first
        /// among this view's children, so it renders behind them even if it is created after them.
        /// </summary>
        protected virtual void CreateBackgroundImage()
        {
            backgroundImage = UIRect.Create<UIRawImage>(base.transform, "backgroundImage");
            backgroundImage.Texture = Resources.Load<Texture>(BackgroundImagePath);
            backgroundImage.SetAsFirstSibling();
        }
	}
}
