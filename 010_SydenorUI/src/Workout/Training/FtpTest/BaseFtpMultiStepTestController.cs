/*
 * Base for FTP test controllers: it holds the workout training, the test type and the test state,
 * and turns a finished test into a result. Subclasses move CurrentState forward in UpdateTest.
 * FtpResult computes the result only once the state is Finished, caches it and stores it on the
 * training. OnTestFinish then sends the FTP to the info view callback.
 */
using System;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Workout.FtpTest;
using Sydenor.Backend.Workout.Model;

namespace Sydenor.UI.Workout.Training.FtpTest
{
	public abstract class BaseWorkoutFtpTestController : IWorkoutFtpTestController
	{
		public abstract bool SegmentControlButtonsEnabled { get; }
		public abstract bool CanPause { get; }
		public abstract bool ResistanceButtonsEnabled { get; }
		public Action<bool> TestInfoVisibilityAction { get; set; }
		public Action<FtpTestInfoViewContent> TestInfoViewUpdateAction {get; set; }

		public WorkoutFtpTestResult FtpResult
		{
			get
			{
				// The result is computed once. An unsuccessful result is cached as well, so it is
				// never recomputed.
				if (ftpResult == null && CurrentState == FtpTestState.Finished)
				{
					ftpResult = CalculateResult();
					training.FtpTestResult = ftpResult;
				}

				return ftpResult;
			}
		}

		public FtpTestState CurrentState { get; protected set; }

		private WorkoutFtpTestResult ftpResult;

		protected readonly WorkoutTraining training;
		protected readonly WorkoutType testType;

		protected BaseWorkoutFtpTestController(WorkoutType type, WorkoutTraining workoutTraining)
		{
			testType = type;
			training = workoutTraining ?? throw new ArgumentNullException(nameof(workoutTraining));
		}

		public void Terminate()
		{
			// The state must be Finished before OnTestFinish runs, because FtpResult only computes
			// a result in that state.
			CurrentState = FtpTestState.Finished;
			OnTestFinish();
		}

		public abstract FtpTestState UpdateTest();

		protected abstract WorkoutFtpTestResult CalculateResult();

		protected virtual void OnTestStart()
		{
			CurrentState = FtpTestState.Running;
			UpdateInfoView(FtpTestInfoViewType.Start);
		}

		protected void OnTestFinish()
		{
			if (FtpResult?.Success != true)
			{
				return;
			}

			UpdateInfoView(FtpTestInfoViewType.Cooldown, FtpResult.Ftp);
		}

		protected void HideInfoView()
		{
			TestInfoVisibilityAction?.Invoke(false);
		}

		protected void UpdateInfoView(FtpTestInfoViewType type, double value = 0)
		{
			TestInfoViewUpdateAction.Invoke(new FtpTestInfoViewContent()
				{Type = type, Value = value});
		}
		
	}

	public class FtpTestInfoViewContent
	{
		public FtpTestInfoViewType Type;
		public double Value;
	}
}
