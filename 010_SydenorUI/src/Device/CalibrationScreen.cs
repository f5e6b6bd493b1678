/*
 * Full-screen calibration view with a title bar and a centred status label. The title's close
 * button closes the screen, and CalibrationScreenController rewrites the label through SetStatus.
 * Awake attaches that controller, and Initialize builds the views, hiding the title's remote
 * controllers button.
 */
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Screens;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Device
{
	public class CalibrationScreen : BaseScreen
	{
		public CalibrationScreenController Controller { get; private set; }

		private DevicesTitleView titleView;
		private UILabel calibrationStatusLabel;

		private const int TitleHeight = 99;

		protected override void Awake()
		{
			base.Awake();

			Controller = AddComponent<CalibrationScreenController>();
		}

		protected override void Initialize()
		{
			base.Initialize();
			CloseOnEscape = true;

			titleView = UIRect.Create<DevicesTitleView>(transform, "titleView");
			titleView.SetTitle(I18n.Settings.Get("devicesCalibrationScreenTitle"));
			titleView.CloseButtonAction = Close;
			titleView.Height = TitleHeight;
			// The title bar offers only closing on this screen.
			titleView.Controller.ShowRemoteControllersButton(false);

			calibrationStatusLabel = LabelFactory.Create(transform, 19, FontTypeFace.Proportional);
			calibrationStatusLabel.name = "calibrationStatusLabel";
			calibrationStatusLabel.Width = 500;
			calibrationStatusLabel.Height = 200;
			calibrationStatusLabel.Color = Colors.Black;
			calibrationStatusLabel.Alignment = TextAnchor.MiddleCenter;
			// Shows the title text until the controller's first Update replaces it with a status
			// message.
			calibrationStatusLabel.Text = I18n.Settings.Get("devicesCalibrationScreenTitle");
		}

		protected override void LayoutChildren()
		{
			base.LayoutChildren();

			titleView.Width = Width;
			// The label keeps its fixed 500 by 200 box centred in the screen; only the title bar's
			// width follows the screen width.
			calibrationStatusLabel.CenterX = Width * 0.5f;
			calibrationStatusLabel.CenterY = Height * 0.5f;
		}

		public void SetStatus(string statusText)
		{
			calibrationStatusLabel.Text = statusText;
		}
	}
}
