using System;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Messages;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Workout.Model;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Analytics;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Training.Customization;
using Sydenor.UI.UIToolkit.Training.WorkoutAdjustment.Customization;
using Sydenor.UI.Workout.Training;
using Sydenor.UI.Workout.Training.FtpTest;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.WorkoutAdjustment
{
	/// <summary>
	/// Control strip for the workout screen: effort up/down, pause, and the toggle that opens the
	/// skip panel. Remote companion-app actions are routed here through the IHandle implementation.
	/// </summary>
	public class WorkoutAdjustmentWidget : UitkTemplateScript, ITrainingScreenWidget, ICustomizableEditation, ICustomizableAffected, ICustomizableMock, Caliburn.Micro.IHandle<CompAppActionMessage>
	{
		private readonly Button adjustIncreaseButton;
		private readonly Button adjustDecreaseButton;
		private readonly Button pauseButton;
		private readonly Label adjustedValueLabel;

		private IWorkoutFtpTestController ftpTestController;
		private WorkoutEffortController effortController;
		private WorkoutTraining training;

		private readonly IRideScreenCustomizationManager customizationManager;
		private RideScreenVariant rideScreenVariant = RideScreenVariant.Workout;

		public Action OnPauseButtonClick { get; set; }
		public Action OnSkipToggleClick { get; set; }
		public Button SkipButton { get; }

		private bool PauseButtonAllowed => customizationManager.GetPauseButtonWidget(rideScreenVariant).PauseButtonVisibility;

		public WorkoutAdjustmentWidget(VisualElement root) : base(root)
		{
			customizationManager = Caliburn.Micro.IoC.Get<IRideScreenCustomizationManager>();
			VisualElement adjustment = root.AssertQ("AdjustmentControls");
			adjustIncreaseButton = adjustment.AssertQ<Button>("Increase");
			adjustDecreaseButton = adjustment.AssertQ<Button>("Decrease");
			pauseButton = adjustment.AssertQ<Button>("PauseButton");
			SkipButton = adjustment.AssertQ<Button>("Skip");
			adjustedValueLabel = root.AssertQ("AdjustedValueBox").AssertQ<Label>("Label");

			pauseButton.Clicked(() => OnPauseButtonClick?.Invoke());
			SkipButton.Clicked(() => OnSkipToggleClick?.Invoke());
			// The two spans are passed to the click helper for press-and-hold: the first is read
			// as the initial hold delay, the second as the repeat interval.
			adjustIncreaseButton.Clicked(AdjustIncrease, TimeSpan.FromMilliseconds(1000), TimeSpan.FromMilliseconds(400));
			adjustDecreaseButton.Clicked(AdjustDecrease, TimeSpan.FromMilliseconds(1000), TimeSpan.FromMilliseconds(400));
		}

		public void Init(WorkoutEffortController workoutEffortController, IWorkoutFtpTestController workoutFtpTestController)
		{
			ftpTestController = workoutFtpTestController;
			effortController = workoutEffortController;
			// Subscribes with a lambda, so the handler can't be removed; calling Init twice adds a
			// second subscription.
			effortController.OnWorkoutModified += _ => UpdateWidget();

			EnableControls();
			adjustedValueLabel.SetDisplay(false);
		}

		public void SetTraining(WorkoutTraining newTraining)
		{
			training = newTraining;

			// Each call adds another handler and none are removed, so repeated SetTraining calls
			// make UpdateWidget run several times per event.
			if (training != null)
				training.StateChanged += _ => UpdateWidget();

			if (ftpTestController != null)
				ftpTestController.TestInfoViewUpdateAction += _ => UpdateWidget();

			UpdateWidget();
		}

		private void UpdateWidget()
		{
			EnableControls();
			UpdateResistance();
		}

		private void EnableControls()
		{
			if (training == null)
			{
				SkipButton.SetSoftEnabled(false);
				adjustDecreaseButton.SetSoftEnabled(false);
				adjustIncreaseButton.SetSoftEnabled(false);
				// With no training the whole widget is hidden and the adjust buttons are
				// soft-disabled.
				SetDisplay(false);
				return;
			}

			SetDisplay(true);
			UpdatePauseButtonVisibility();

			pauseButton.SetSoftEnabled(training.State == TrainingState.Running);
			// In FTP tests the test controller decides skip availability; otherwise skipping needs
			// the training to be playing.
			SkipButton.SetSoftEnabled(training.Workout.IsFtpTest ? ftpTestController.SegmentControlButtonsEnabled : training.State == TrainingState.Running);

			bool resistanceButtonsEnabled = training.Workout.IsFtpTest ? ftpTestController.ResistanceButtonsEnabled : training.State == TrainingState.Running;
			// The min/max limits are checked in addition to the state gate, so at 0.5 at the
			// minimum only Increase stays enabled.
			adjustDecreaseButton.SetSoftEnabled(!effortController.MultiplicatorAtMinimum && resistanceButtonsEnabled);
			adjustIncreaseButton.SetSoftEnabled(!effortController.MultiplicatorAtMaximum && resistanceButtonsEnabled);
		}

		private void AdjustIncrease()
		{
			// The value is captured before the change so the analytics event can report both ends,
			// e.g. "increase/from/1/to/1.05".
			double previousMultiplicator = training.EffortMultiplicator;
			effortController.IncreaseResistance();
			AnalyticsExtensions.Fire($"{ParentScreen.AnalyticName}/resistance-adjustment", $"increase/from/{previousMultiplicator}/to/{training.EffortMultiplicator}");
		}

		private void AdjustDecrease()
		{
			double previousMultiplicator = training.EffortMultiplicator;
			effortController.DecreaseResistance();
			AnalyticsExtensions.Fire($"{ParentScreen.AnalyticName}/resistance-adjustment", $"decrease/from/{previousMultiplicator}/to/{training.EffortMultiplicator}");
		}

		private void AdjustReset()
		{
			effortController.ResetResistance();
			UpdateResistance();
		}

		/// <summary>
		/// Multiplicator 1.0 means no change. Examples: 1.1 shows "+ 10%", 0.85 shows "- 15%". The
		/// label is hidden within 0.01 of 1.0, and during FTP tests while resistance buttons are
		/// off.
		/// </summary>
		private void UpdateResistance()
		{
			if (training == null)
				return;

			EnableControls();

			float percentChange = (float)training.EffortMultiplicator;
			// The 0.01 tolerance absorbs float drift from repeated steps, so a return to 1.0 hides
			// the label.
			if (Math.Abs(percentChange - 1.0f) < 0.01f || !(ftpTestController?.ResistanceButtonsEnabled ?? true))
			{
				adjustedValueLabel.SetDisplay(false);
				return;
			}

			adjustedValueLabel.SetDisplay(true);
			adjustedValueLabel.text = $"{(percentChange > 1 ? "+" : "-")} {UnityEngine.Mathf.Abs(percentChange - 1.0f) * 100:0.#}%";
		}

		void Caliburn.Micro.IHandle<CompAppActionMessage>.Handle(CompAppActionMessage message)
		{
			if (training == null)
				return;

			switch (message.Action)
			{
				case CompAppIncomingActionType.IncreasePower:
					AdjustIncrease();
					break;
				case CompAppIncomingActionType.DecreasePower:
					AdjustDecrease();
					break;
				case CompAppIncomingActionType.ResetPower:
					AdjustReset();
					break;
			}
		}

		/// <summary>
		/// The pause button is never shown in FTP tests, whatever the customization setting.
		/// </summary>
		private void UpdatePauseButtonVisibility()
		{
			bool isFtpTest = training?.Workout?.IsFtpTest ?? false;

			pauseButton.SetDisplay(!isFtpTest && PauseButtonAllowed);
		}

		void ICustomizableMock.MockInit(RideScreenVariant variant)
		{
			UpdatePauseButtonVisibility();
			adjustedValueLabel.SetDisplay(false);
		}

		/// <summary>
		/// In the customize preview the button always stays visible and is greyed with "disabled"
		/// when not allowed, so the user can still see it and toggle it.
		/// </summary>
		public void UpdatePauseButtonVisibilityCustomizePreview()
		{
			pauseButton.SetDisplay(true);
			pauseButton.EnableInClassList("disabled", !(PauseButtonAllowed));
		}

		void ICustomizableEditation.OnCustomizeEdit()
		{
			WorkoutAdjustmentCustomizationScreen screen = UitkScreensManager.Instance.InstantiateScreen<WorkoutAdjustmentCustomizationScreen>();
			// When the customization screen completes, the mock state is reapplied so the preview
			// reflects the new setting.
			screen.Init(rideScreenVariant, ActivityTrainingType.Workout, () =>
			{
				((ICustomizableMock)this).MockInit(rideScreenVariant);
			});
			Screens.Push(screen);
		}

		void ICustomizableEditation.OnCustomizeReset()
		{
			customizationManager.SetPauseButtonWidget(rideScreenVariant, _ => PauseButtonWidgetCustomization.CreateDefault(rideScreenVariant));
		}

		void ICustomizableAffected.OnCustomizeUpdate()
		{
			UpdatePauseButtonVisibility();
		}
	}
}
