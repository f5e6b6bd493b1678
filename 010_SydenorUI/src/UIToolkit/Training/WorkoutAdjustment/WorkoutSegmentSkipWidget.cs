using System;
using Sydenor.Backend.Training;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Analytics;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Training.Customization;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.WorkoutAdjustment
{
	/// <summary>
	/// Panel for skipping the current interval; its title and button styling follow whether
	/// skipping is safe.
	/// </summary>
	public class WorkoutSegmentSkipWidget : UitkTemplateScript, ITrainingScreenWidget
	{
		private readonly Button skipButton;
		private readonly Button widgetToggleButton;
		private readonly Label titleLabel;
		private readonly Label descriptionLabel;

		private WorkoutTraining training;

		public Action SkipInterval { get; set; }

		public WorkoutSegmentSkipWidget(VisualElement root, Button toggleButton) : base(root)
		{
			widgetToggleButton = toggleButton;
			skipButton = root.AssertQ<Button>("Skip");
			titleLabel = root.AssertQ<Label>("Title");
			descriptionLabel = root.AssertQ<Label>("Description");

			skipButton.Clicked(Skip, "skip-segment");

			titleLabel.text = I18n.Get("WorkoutSkipWidgetTitle");
			skipButton.RemoveFromClassList("danger");
			descriptionLabel.SetDisplay(false);
			Root.SetDisplay(false);
		}

		/// <summary>
		/// Passing null flips the current state and counts as a user action, so analytics fire only
		/// for that case; an explicit state is treated as programmatic.
		/// </summary>
		public void ToggleVisibility(bool? state = null)
		{
			bool visible = state ?? !Root.GetDisplay();
			SetDisplay(visible);
			widgetToggleButton.EnableInClassList("toggled", visible);
			// Focus moves into the panel when it opens and back to the toggle when it closes.
			ParentScreen.Focus(visible ? skipButton : widgetToggleButton);

			if (state == null)
				AnalyticsExtensions.Fire($"{ParentScreen.AnalyticName}/skip-segment-panel", visible ? "open" : "close");
		}

		public void SetTraining(WorkoutTraining newTraining)
		{
			training = newTraining;
		}

		/// <summary>
		/// Polled every frame while visible. The "danger" class doubles as the cached state: a
		/// mismatch with isSafeToSkip means the state is already current.
		/// </summary>
		protected override void Update()
		{
			if (!Root.GetDisplay() || training == null)
				return;

			bool isSafeToSkip = training.IsSafeToSkipCurrentSegment();
			if (skipButton.ClassListContains("danger") != isSafeToSkip)
				return;

			titleLabel.text = isSafeToSkip ? I18n.Get("WorkoutSkipWidgetTitle") : I18n.Get("WorkoutSkipWidgetTitleUnsafeToSkip");
			descriptionLabel.SetDisplay(!isSafeToSkip);
			skipButton.EnableInClassList("danger", !(isSafeToSkip));
		}

		private void Skip()
		{
			// The panel closes before invoking skip, so the close goes through without an
			// analytics event.
			ToggleVisibility(false);
			SkipInterval?.Invoke();
		}
	}
}
