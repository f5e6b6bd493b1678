/*
 * Runs a test tied to the workout's first interval that is flagged as a test segment. Each
 * UpdateTest call checks whether the training's current interval carries that flag. Entering such
 * an interval starts the test, leaving it finishes the test, and a finished test stays finished.
 * The result is 95 percent of the rider's peak power over the test interval's duration.
 */
using System;
using System.Linq;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Workout.FtpTest;
using Sydenor.Backend.Workout.Model;

namespace Sydenor.UI.Workout.Training.FtpTest
{
	public class WorkoutFtpTest20Controller : BaseWorkoutFtpTestController
	{
		private readonly WorkoutSegment testInterval;

		public override bool SegmentControlButtonsEnabled => CurrentState != FtpTestState.Running;
		public override bool CanPause => CurrentState != FtpTestState.Running;
		public override bool ResistanceButtonsEnabled => true;

		public WorkoutFtpTest20Controller(WorkoutTraining workoutTraining) : base(WorkoutType.FtpTest20Minutes, workoutTraining)
		{
			testInterval = workoutTraining.Workout.Intervals.FirstOrDefault(i => i.IsTestSegment);
			if (testInterval == null)
			{
				throw new InvalidOperationException("The workout does not contain a test interval!");
			}
		}

		public override FtpTestState UpdateTest()
		{
			var currentInterval = training.CurrentInterval;
			// A null current interval counts as not being in the test.
			var isTestRunning = currentInterval is { IsTestSegment: true };

			switch (CurrentState)
			{
				case FtpTestState.NotStarted:
					if (isTestRunning)
					{
						OnTestStart();
					}

					break;
				case FtpTestState.Running:
					if (!isTestRunning)
					{
						CurrentState = FtpTestState.Finished;
						OnTestFinish();
					}

					break;
			}

			return CurrentState;
		}

		protected override WorkoutFtpTestResult CalculateResult()
		{
			var duration = testInterval.Duration;
			var peakPower = training.MainRider.GetPeakPower(TimeSpan.FromSeconds(duration));
			// NaN peak power gives a failed result. The screen controller answers a failed result
			// by ending the ride.
			if (double.IsNaN(peakPower))
			{
				return new WorkoutFtpTestResult()
				{
					Success = false
				};
			}

			// For a peak power of 250, 250 * 0.95 = 237.5, and Math.Round's default to-even
			// rounding gives 238.
			return new WorkoutFtpTestResult()
			{
				WorkoutType = testType,
				Success = true,
				Ftp = (int) Math.Round(peakPower * 0.95),
				LastCompletedTestSegmentIndex = training.Workout.Intervals.IndexOf(testInterval)
			};
		}
	}
}
