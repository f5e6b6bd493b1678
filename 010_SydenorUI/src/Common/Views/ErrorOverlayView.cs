/*
 * Provides two error overlays with a retry button. The container overlay stacks a muted message
 * and the button and centres them vertically. The screen overlay adds a large title above them.
 * Both pass the button press to the Retry delegate that the owner assigns. The screen overlay runs
 * the base layout first, then moves all three elements as one centred block.
 */
using System;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Content.ContainerViews;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;
using TMPro;
using UnityEngine.UI;
using Colors = Sydenor.UI.Common.Consts.Colors;

namespace Sydenor.UI.Common.Views
{
	public class ErrorContainerOverlayView : UIView, IIgnoreDynamicHeight
	{
		protected const float VerticalSpace = 32f;
		protected UILabel Label;
		protected SimpleButton Button;
		
		public Action Retry { get; set; }
		public Button ButtonComponent => Button.ButtonComponent;

		protected override void Initialize()
		{
			base.Initialize();

			Label = LabelFactory.Design3.Create(transform, nameof(Label), LabelStyles.Text24Bold, Colors.Design3.Text.Muted, I18n.Get("errorViewLabel"));
			Label.HorizontalAlignment = HorizontalAlignmentOptions.Center;

			// The lambda reads Retry when the button is clicked, so Retry can be set or replaced
			// after Initialize. If it is null, a click does nothing.
			Button = ButtonFactory.Design3.Create(transform, "Button", ButtonStyles.Tertiary.Large, I18n.Get("errorViewRetryButton"), action: () => Retry?.Invoke());
		}

		protected override void LayoutChildren()
		{
			base.LayoutChildren();

			Label.TrimSize(Width);

			// Half of the leftover height goes above the stack. For example, height 400, label 30,
			// button 60 and gap 32 give (400 - 122) / 2 = 139. The label top is then 139 and the
			// button top is 139 + 30 + 32 = 201.
			var refSpace = (Height - (Label.Height + Button.Height + VerticalSpace)) * 0.5f;
			Label.CenterX = Button.CenterX = Width * 0.5f;
			Label.Top = refSpace;
			Button.Top = Label.Bottom + VerticalSpace;
		}
	}

	public class ErrorScreenOverlayView : ErrorContainerOverlayView
	{
		protected UILabel title;

		protected override void Initialize()
		{
			base.Initialize();

			title = LabelFactory.Design3.Create(transform, nameof(title), LabelStyles.Display60, Colors.Design3.Text.Default, I18n.Get("errorScreenTitle"));
			title.VerticalAlignment = VerticalAlignmentOptions.Geometry;
			title.HorizontalAlignment = HorizontalAlignmentOptions.Center;
			
			Label.Text = I18n.Get("errorScreenLabel");
		}

		protected override void LayoutChildren()
		{
			base.LayoutChildren();

			title.TrimSize(Width);
			title.CenterX = Width * 0.5f;
			title.Top = 0;

			// In the screen overlay the message wraps at 840 instead of the full width. This
			// overrides the trim and position set by the base layout.
			Label.TrimSize(840);
			Label.Top = title.Bottom + VerticalSpace;
			Label.CenterX = Width / 2f;

			Button.Top = Label.Bottom + VerticalSpace;

			// Each element is first placed from a top of 0. The whole block is then shifted down
			// by half the unused height, which centres it vertically.
			var refSpace = (Height - Button.Bottom) / 2;
			title.Top += refSpace;
			Label.Top += refSpace;
			Button.Top += refSpace;
		}
	}
}
