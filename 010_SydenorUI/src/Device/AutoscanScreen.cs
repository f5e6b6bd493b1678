/*
 * Shows a full-screen device search view. A pulsing circle animation sits centred behind a trainer
 * icon, with a status label under the icon, a close button and a skip button. Awake attaches an
 * AutoscanScreenController, which assigns CloseAction. The close button, the skip button and
 * Escape only invoke that action, so whoever assigns it decides what closing does. Initialize
 * builds the children and the navigation graph, and LayoutChildren positions them from the current
 * size on each layout pass.
 */
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Screens;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Device
{
	public class AutoscanScreen : BaseScreen, IScaling<DashboardScaling>, IScaling
	{
		private const string AnimationController = "Images/Design3/PulsingAnimation/AnimationController";

		private const float AnimationSize = 900f;

		private const float ImageSize = 120f;

		private const float SkipButtonBottomInset = 80f;
		private const float ConnectingLabelImageMargin = 40f;

		/// <summary>
		/// Added in Awake, before Initialize runs, so the controller exists as soon as the screen
		/// does. The controller subscribes its cancel handler to CloseAction in its own Start.
		/// </summary>
		private AutoscanScreenController Controller { get; set; }

		private UINavigation navigation;

		private SimpleButton closeButton;
		private SimpleButton skipSearchButton;
		private UIRawImage circleAnimation;
		private UILabel autoConnectingLabel;
		private UIRawImage image;

		public System.Action CloseAction { get; set; }

		protected override void Awake()
		{
			base.Awake();

			Controller = AddComponent<AutoscanScreenController>();
		}

		protected override void Initialize()
		{
			base.Initialize();

			CreateBackgroundImage();
			CloseOnEscape = true;

			// Created before the icon and the label, so as an earlier sibling it draws beneath
			// them.
			circleAnimation = UIRect.Create<UIRawImage>(transform, "circleAnimation");
			circleAnimation.AddComponent<Animator>().runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>(AnimationController);

			image = UIRect.Create<UIRawImage>(transform, "image");
			image.Texture = Resources.Load<Texture>("Images/Design3/icon-ride-trainer");

			autoConnectingLabel = LabelFactory.Design3.Create(transform, "autoConnectingLabel", LabelStyles.Uppercase24, Colors.Design3.Text.Default, I18n.Get("AutoConnectScreenAutoConnecting"));

			// The null-conditional invoke makes a click do nothing when no CloseAction has been
			// assigned.
			closeButton = ButtonFactory.Design3.Create(
				transform,
				"closeButton",
				ButtonStyles.Close.LargeDark,
				null,
				Resources.Load<Sprite>("Images/Design3/icon-no"),
				true,
				() => CloseAction?.Invoke());

			skipSearchButton = ButtonFactory.Design3.Create(
				transform,
				"skipSearchButton",
				ButtonStyles.Tertiary.Large,
				I18n.Get("AutoConnectScreenSkip"),
				null,
				true,
				() => CloseAction?.Invoke());

			InitializeNavigation();
		}

		protected override void LayoutChildren()
		{
			base.LayoutChildren();

			image.Size = new Vector2(ImageSize, ImageSize);
			// The animation below is centred on the same point, so the 120-unit icon stays
			// concentric with the 900-unit circle.
			image.Center = Size / 2;

			autoConnectingLabel.TrimSize();
			autoConnectingLabel.CenterX = Width / 2;
			// Placed relative to the icon. On a 1080-high screen, the centred icon spans 480 to
			// 600, so the label's top lands at 640.
			autoConnectingLabel.Top = image.Bottom + ConnectingLabelImageMargin;

			closeButton.Top = 24f;
			// Inset 24 units from the top-right corner.
			closeButton.Right = Width - 24;

			skipSearchButton.SetPreferredWidth();
			skipSearchButton.CenterX = Width / 2;
			// Anchored 80 units above the lower edge, whatever the screen height.
			skipSearchButton.Bottom = Height - SkipButtonBottomInset;

			circleAnimation.Height = AnimationSize;
			circleAnimation.Width = AnimationSize;
			circleAnimation.Center = Size / 2;
		}

		public override void OnEscape()
		{
			base.OnEscape();
			CloseAction?.Invoke();
		}

		private void InitializeNavigation()
		{
			navigation = AddComponent<UINavigation>();
			// When the navigation component comes up disabled, no nodes or links are registered.
			if (!navigation.enabled)
				return; // Not supported

			var autoconnectNode = navigation.Add(skipSearchButton.ButtonComponent);
			// This local node shadows the closeButton field, which is why the button itself is
			// reached through this.
			var closeButton = navigation.Add(this.closeButton.ButtonComponent);

			// The skip button takes focus first. Up or right from it reaches close, and down or
			// left from close returns.
			navigation.Default = autoconnectNode;
			autoconnectNode.Up(closeButton).Right(closeButton);
			closeButton.Down(autoconnectNode).Left(autoconnectNode);

			// Run once, after every node and link is in place.
			navigation.UpdateTopology();
		}
	}
}
