/*
 * Drives the workout ride screen. Initialize builds the effort controller, the playback helper
 * and, for FTP test workouts, a test controller, sets the tutorial flags, and hands all of these
 * to the screen. Each UpdateTraining tick advances the FTP test and the tutorial. The plus and
 * minus inputs shift gears in sim control mode and otherwise change the effort multiplier. While a
 * test controller reports that it cannot pause, pausing and auto-pause are blocked, and ending the
 * ride stops the test and shows the new FTP dialog.
 */
using Sydenor.Backend.Device.Shifting.VirtualGearing;
using PeldaRia.Utils.Threading;
using System;
using System.Threading;
using Sydenor.Backend.Network.SignalR.Hubs.Chat;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Messages;
using Sydenor.Backend.Tutorial.Model;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.Menu.Model;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Settings;
using Sydenor.Backend.Training.Workout;
using Sydenor.Backend.Training.Workout.FtpTest;
using Sydenor.Backend.User.Settings;
using Sydenor.Backend.Workout.Model;
using Sydenor.Backend.WorkoutTutorial;
using Sydenor.UI.Training;
using Sydenor.UI.Workout.Training.FtpTest;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Training;
using PeldaRia.Utils;
using Sydenor.Backend.Logging;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Activity.Summary.Model;
using Sydenor.Backend.Career.Session;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.PersonalRecords.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.UIToolkit;
using Sydenor.UI.UIToolkit.Training.RideAlert;
using Array = System.Array;
using Color = UnityEngine.Color;
using CameraClearFlags = UnityEngine.CameraClearFlags;

namespace Sydenor.UI.Workout.Training
{
	public class WorkoutTrainingScreenController : BaseNewTrainingScreenController<WorkoutRider>, IWorkoutTrainingScreenController
	{
		/// <summary>
		/// Compared with Training.Time in UpdateWorkoutTutorial. The tutorial starts once the
		/// training time reaches this value.
		/// </summary>
		private const int TutorialDelaySec = 60;

		/// <summary>
		/// Null settings give a null workout.
		/// </summary>
		private WorkoutDetail WorkoutData => settings?.Workout;

		private WorkoutEffortController workoutEffortController;
		private IWorkoutFtpTestController ftpTestController;

		private NewFtpDialog ftpTestDialog;
		/// <summary>
		/// True only when InitWorkoutFtpTest created a controller, which happens only for FTP test
		/// workouts.
		/// </summary>
		public bool IsFtpTest => ftpTestController != null;
		public override RideScreenVariant RideScreenVariant => RideScreenVariant.Workout;

		public WorkoutTraining Training => training as WorkoutTraining;

		private WorkoutTrainingScreen Screen => screen as WorkoutTrainingScreen;

		private UnityEngine.Camera mainCamera;
		private CameraClearFlags? cameraClearFlagBackup;
		private Color? cameraBackgroundColorBackup;

		private bool tutorialStarted;

		public override void Initialize(TrainingScreenSettings newSettings, CancellationToken ct, Action<TrainingPreparedResult, TrainingScreen> prepareFinished)
		{
			// Assigned ahead of base.Initialize, because CreateTraining reads this id.
			TrainingSessionId = newSettings.SessionId;
			base.Initialize(newSettings, ct, prepareFinished);
			// Training only exists after base.Initialize, so the effort and FTP controllers must
			// be created after it. The FTP controller must also exist before Screen.Init receives
			// it.
			workoutEffortController = new WorkoutEffortController(Training);
			playbackHelper = new TrainingPlaybackHelper(trainingARController);
			InitWorkoutFtpTest();
			InitWorkoutTutorial();

			// ftpTestController is null here for workouts that are not FTP tests.
			Screen.Init(newSettings, trainingCareerSessions, careerManager, workoutEffortController, reverseTrialController, ftpTestController, deviceSetManager, kudosManager,userSettingsManager, rideChatController);
			JoinRideChatAsync(RideChatMode.WorkoutRider).AsyncCall();
		}

		#region Workout Training

		public bool IsWorkoutTutorialEligible { get; private set; }
		public bool IsWorkoutTutorial { get; private set; }
		public RideTutorialScenario WorkoutTutorialScenario => rideWorkoutTutorialManager.GetRideTutorialScenario();

		private IRideWorkoutTutorialManager rideWorkoutTutorialManager;

		protected override void Awake()
		{
			base.Awake();
			mainCamera = UnityEngine.Camera.main;
			rideWorkoutTutorialManager = Caliburn.Micro.IoC.Get<IRideWorkoutTutorialManager>();
		}

		public void SkipInterval()
		{
			workoutEffortController.SkipSegment();
		}

		public override void HandleDecrease()
		{
			// With no bike device set or shifting controller, the null-conditional chain does
			// nothing.
			if (IsInSimControlMode)
			{
				deviceSetManager?.BikeDeviceSet?.ShiftingController?.ApplyShift(ShiftAction.GearEasier);
			}
			else
			{
				workoutEffortController.DecreaseResistance();
			}
		}

		public override void HandleIncrease()
		{
			if (IsInSimControlMode)
			{
				deviceSetManager?.BikeDeviceSet?.ShiftingController?.ApplyShift(ShiftAction.GearHarder);
			}
			else
			{
				workoutEffortController.IncreaseResistance();
			}
		}

		public override void ToggleResumePlay()
		{
			// During FTP tests the play/pause input is ignored completely.
			if (WorkoutData.IsFtpTest)
			{
				return;
			}

			if (training.IsPaused)
			{
				screen.ResumeRideWithCountDown();
			}
			else
			{
				PauseTraining();
			}
		}

		public void HandleErgClick()
		{
			if (WorkoutData.IsFtpTest)
			{
				return;
			}

			Screen.TriggerErgModeButtonClick();
		}

		protected override BaseRouteTraining<WorkoutRider> CreateTraining()
		{
			return trainingManager.CreateWorkoutTraining(WorkoutData, RouteData, trajectory, TrainingSessionId);
		}

		protected override void InitVideo()
		{
			base.InitVideo();
			if (!VideoAvailable)
			{
				// The camera settings are backed up only when no video is available. OnDestroy
				// restores only the values that were backed up here.
				cameraClearFlagBackup = mainCamera.clearFlags;
				cameraBackgroundColorBackup = mainCamera.backgroundColor;

				// allow 3D objects to get rendered into the camera's viewport 
				mainCamera.clearFlags = CameraClearFlags.SolidColor;

				// plain black background
				mainCamera.backgroundColor = Color.black;
			}
		}

		public override void EndRide(bool forceEnd = false)
		{
			// A forced end or a finished training closes any open dialog and ends the ride
			// directly.
			if (forceEnd || Training.State == TrainingState.Finished)
			{
				screen.HideCurrentDialog();
				base.EndRide(forceEnd);
				return;
			}

			// While the test forbids pausing, ending the ride stops the test and shows the result
			// dialog instead. Ending the ride then goes through that dialog's button.
			if (IsFtpTest && !ftpTestController.CanPause)
			{
				ftpTestController.Terminate();
				FinishFtpTest();
				return;
			}

			base.EndRide(forceEnd);
		}

		public WorkoutTrainingPausedStatsViewModel GetPausedStats()
		{
			return new WorkoutTrainingPausedStatsViewModel(Training, careerManager, weeklyGoalManager, UnitSystem);
		}

		protected override bool HandleCompAppActionMessage(CompAppActionMessage message)
		{
			if (base.HandleCompAppActionMessage(message))
			{
				return true;
			}

			var ret = true;
			// Only SkipInterval is handled here. Any other action returns false, so the message
			// counts as unhandled.
			if (message.Action == CompAppIncomingActionType.SkipInterval)
			{
				SkipInterval();
			}
			else
			{
				ret = false;
			}

			return ret;
		}

		public void SwitchControlMode()
		{
			// Erg mode switches to Sim mode. Any other mode switches to Erg mode.
			var mode = Training.ClassicWorkoutControlMode == ResistanceControlMode.ErgMode ? ResistanceControlMode.SimMode : ResistanceControlMode.ErgMode;

			signalRAppStateProvider.SwitchWorkoutControlMode(mode);
			Training.ClassicWorkoutControlMode = mode;
			// IsInSimControlMode depends on the mode just set, so the shifting button visibility
			// is refreshed.
			UpdateShiftingControlsVisibility();
		}

		protected override void DoPauseTraining()
		{
			// Pause requests during a running test are dropped, and the screen is not put into its
			// paused view.
			if (IsFtpTest && !ftpTestController.CanPause)
			{
				return;
			}

			base.DoPauseTraining();
			screen.PauseRide();
		}

		protected override void CheckAndPerformAutoPause()
		{
			if (IsFtpTest && !ftpTestController.CanPause)
			{
				return;
			}

			base.CheckAndPerformAutoPause();
		}

		#endregion //Workout Training

		#region Workout Tutorial
		protected override void UpdateTraining()
		{
			// The base update runs first, then the FTP test, then the tutorial, so both read the
			// freshly updated training.
			base.UpdateTraining();
			UpdateFtpTest();
			UpdateWorkoutTutorial();
		}

		private void UpdateWorkoutTutorial()
		{
			if (!IsWorkoutTutorial)
			{
				return;
			}

			if (tutorialStarted)
			{
				return;
			}

			// tutorialStarted limits this to once per ride. The completion flag is saved as soon
			// as the tutorial starts, not when it ends.
			if (Training.Time >= TutorialDelaySec)
			{
				tutorialStarted = true;
				SaveWorkoutRideTutorialCompleted();
				Screen.InitTutorial(rideWorkoutTutorialManager.GetRideTutorialScenario());
			}
		}
		#endregion //Workout Tutorial 

		protected override void StartTrainingInternal()
		{
			base.StartTrainingInternal();
			// Pausing is held off until Training.Time has moved 5 past the start.
			DoNotPauseUntilTrainingTime = Training.Time + 5f;
			// Subscribed here and removed in DoFinishTraining, so completion is handled only while
			// the training runs.
			Training.TrainingCompleted += TrainingCompleted;
		}

		protected override void DoFinishTraining()
		{
			base.DoFinishTraining();
			Training.TrainingCompleted -= TrainingCompleted;
		}

		protected override ActivitySummaryViewModel CreateSummary(ITrainingActivity activity)
		{
			// In exhibition mode no personal records are analysed. Otherwise the analysis runs
			// through TrySafeExecute with its own error message.
			var personalRecords = appSettingsManager.Load().ExhibitionMode ? null :
				TrySafeExecute(() => personalRecordsManager.AnalyzeActivityForRecords(activity, Training.MainRider), "Error while getting personal records widget data for activity summary");
			switch (activity.ActivityType)
			{
				case ActivityTrainingType.Workout:
				case ActivityTrainingType.WorkoutFtpTest:
					// The summary uses the workout with effort changes applied, not the original,
					// together with the recorded effort data.
					return new WorkoutActivitySummaryViewModel(activity, trainingCareerSessions, RouteData, workoutEffortController.ModifiedWorkout, personalRecords, workoutEffortController.EffortData);

				default: throw new ArgumentOutOfRangeException("ActivityType", $"The controller does not support this type of training activity [Type: {activity.ActivityType}]");
			}
		}

		#region Gear Management

		protected override void UpdateShiftingControlsVisibility()
		{
			if (Screen == null)
			{
				return;
			}

			Screen.ShowShiftingControls(AreShiftingButtonsEnabled(deviceSetManager?.BikeDeviceSet));
		}
		#endregion //Gear Management
		
		protected override void UpdateDrafting()
		{
			draftingController?.Update(Training.Route.GetSlope(Training.MainRider.RouteDistance), Training.MainRider.Speed, trainingARController);
		}
		
		protected override bool AreShiftingButtonsEnabled(Backend.DeviceSet.BikeDeviceSet deviceSet)
		{
			// Shifting buttons show only in sim control mode. After that, the base rules decide.
			if (Training == null || !IsInSimControlMode)
			{
				return false;
			}
			
			return base.AreShiftingButtonsEnabled(deviceSet);
		}

		#region Workout Effort Controlling

		/// <summary>
		/// Also decides whether the plus and minus inputs shift gears or change the effort
		/// multiplier.
		/// </summary>
		private bool IsInSimControlMode
		{
			get
			{
				// Slope intervals and free-ride intervals always use slope resistance; the
				// chosen Sim mode applies only outside FTP tests.
				return Training.CurrentInterval.PrimaryType == SegmentType.Slope || Training.CurrentInterval.IntervalType == IntervalType.FreeRide || (!WorkoutData.IsFtpTest && Training.ClassicWorkoutControlMode == ResistanceControlMode.SimMode);
			}
		}

		#endregion

		#region FtpTest

		private void UpdateFtpTest()
		{
			if (!IsFtpTest)
			{
				return;
			}

			// After the test finishes, UpdateTest is no longer called, so FinishFtpTest runs only
			// once from this path.
			if (ftpTestController.CurrentState == FtpTestState.Finished)
			{
				return;
			}

			var state = ftpTestController.UpdateTest();

			if (state == FtpTestState.Finished)
			{
				FinishFtpTest();
			}
		}

		private void FinishFtpTest()
		{
			if (!IsFtpTest)
			{
				return;
			}

			// The base pause is called directly. This skips this class's CanPause check and
			// screen.PauseRide.
			ftpTestController.TestInfoVisibilityAction?.Invoke(false);
			base.DoPauseTraining();
			var ftpTestResult = ftpTestController.FtpResult;

			// A failed result ends the ride at once without showing the FTP dialog.
			if (!ftpTestResult.Success)
			{
				EndRide(forceEnd: true);
				return;
			}

			var result = ftpTestResult.Ftp;
			var oldFtp = (int) Training.MainRider.Ftp;
			// The dialog shows the new FTP next to the rider's current FTP. The first button
			// starts the cooldown and has a Timeout of 30. The second button ends the ride.
			ftpTestDialog = new NewFtpDialog(result, oldFtp, false, true, I18n.Get("FtpTestFinishedDialogTitle"), I18n.Get("FtpTestFinishedDialogText"),
				new NewFtpDialog.NewFtpDialogButtonSetting { Text = I18n.Get("FtpTestFinishedDialogStartCooldown"), Action = RunCooldownOnFtpTestFinish, Timeout = 30 },
				new NewFtpDialog.NewFtpDialogButtonSetting { Text = I18n.Get("FtpTestFinishedDialogButton"), Action =() => EndRide(forceEnd: true) });

			// An FTP dialog that is already open is replaced, and this is logged once per app run.
			if (screen.CurrentDialog is NewFtpDialog)
			{
				UitkScreenController.Log.OncePerApp("NewFtpDialogReplacement")?.Error("NewFtpDialog is getting hidden by another NewFtpDialog");
				screen.HideCurrentDialog();
			}
			Screen.ShowDialog(ftpTestDialog, false);


			// The local settings store the current time as the date of the last FTP test.
			userSettingsManager.SaveLocalSettings(d => d.LastFtpTestDate = DateTime.Now);
		}

		private void RunCooldownOnFtpTestFinish()
		{
			// Runs only after FinishFtpTest has created the dialog.
			if (ftpTestDialog == null)
			{
				return;
			}

			// Skips to the last interval, blocks pausing for 5 more of Training.Time, resumes the
			// ride and shows the test info view again.
			SkipToLastInterval();
			DoNotPauseUntilTrainingTime = Training.Time + 5f;
			ResumeTraining();
			ftpTestController.TestInfoVisibilityAction?.Invoke(true);
		}
		
		private void SkipToLastInterval()
		{
			workoutEffortController.SkipToLastSegment();
		}

		private void InitWorkoutFtpTest()
		{
			// Repeated calls keep the first controller.
			if (ftpTestController != null)
			{
				return;
			}

			if (!settings.Workout.IsFtpTest)
			{
				return;
			}

			// The factory throws for test types it has no controller for.
			ftpTestController = WorkoutFtpTestControllerFactory.Create(settings.Workout.WorkoutType, Training);
		}

		/// <summary>
		/// Tutorials are offered only for standard workouts; FTP tests and power or slope control
		/// workouts are excluded.
		/// </summary>
		private void InitWorkoutTutorial()
		{
			// Both flags are reset on every init, so excluded workouts leave them false.
			IsWorkoutTutorial = false;
			IsWorkoutTutorialEligible = false;

			if (settings.Workout.IsFtpTest)
			{
				return;
			}

			if (settings.Workout.WorkoutType == WorkoutType.PowerControlWorkout)
			{
				return;
			}

			if (settings.Workout.WorkoutType == WorkoutType.SlopeControlWorkout)
			{
				return;
			}

			IsWorkoutTutorialEligible = true;

			UserSettingsDataRemote userSettingsData = userSettingsManager.GetRemoteSettings();

			// When remote settings are missing, the workout stays eligible but no tutorial is
			// shown.
			if (userSettingsData != null && !userSettingsData.IsFlagTrue(UserSettingsOneTimeFlags.WorkoutTutorialCompleted))
			{
				IsWorkoutTutorial = true;
			}
		}

		#endregion //FtpTest

		private void TrainingCompleted(object sender, EventArgs e)
		{
			// The training is finished before the finished pop-up opens. The pop-up closes the
			// screen through Close.
			FinishTraining();
			screen.ShowFinishedPopUp(Close);
		}

		public override void OnAppear(bool appear)
		{
			base.OnAppear(appear);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			// Restores only the camera values that InitVideo backed up, which happens only when no
			// video was available.
			if (cameraClearFlagBackup != null)
			{
				mainCamera.clearFlags = cameraClearFlagBackup.Value;
			}

			if (cameraBackgroundColorBackup != null)
			{
				mainCamera.backgroundColor = cameraBackgroundColorBackup.Value;
			}

			// Detaches the play and ERG input handlers from the input controller.
			InputController.Instance.Play -= ToggleResumePlay;
			InputController.Instance.ToggleERG -= HandleErgClick;
		}

		public override void ShowRideAlert(RideAlertData data)
		{
			Screen.ShowRideAlert(data);
		}

		public void SaveWorkoutRideTutorialCompleted()
		{
			try
			{
				// Saves only when the flag is not yet set. The lambda returns false to skip the
				// save. Exceptions are logged as warnings and not rethrown.
				userSettingsManager.SaveRemoteSettingsIf(ud =>
				{
					if (ud.IsFlagTrue(UserSettingsOneTimeFlags.WorkoutTutorialCompleted))
					{
						return false;
					}

					ud.OneTimeFlags[UserSettingsOneTimeFlags.WorkoutTutorialCompleted] = true;
					return true;
				});
			}
			catch (Exception e)
			{
				UitkScreenController.Log.Warn(e, "WorkoutRideTutorialCompleted attribute of UserData can not be stored, cause: {Message}", e.Message);
			}
		}
	}
}
