/*
 * Picks the test controller for a workout type. Ramp tests and 20-minute tests each get their own
 * controller, while Unknown, Workout and any other value throw, so callers must check that the
 * workout is an FTP test first.
 */
using System;
using Sydenor.Backend.Training;
using Sydenor.Backend.Workout.Model;

namespace Sydenor.UI.Workout.Training.FtpTest
{
	public static class WorkoutFtpTestControllerFactory
	{
		public static IWorkoutFtpTestController Create(WorkoutType testType, WorkoutTraining workoutTraining)
		{
			switch (testType)
			{
				case WorkoutType.Unknown:
					throw new ArgumentException("The controller can only be used with FTP tests.");
				case WorkoutType.Workout:
					throw new ArgumentException("The controller can only be used with FTP tests.");
				case WorkoutType.RampTest:
					return new WorkoutRampTestController(workoutTraining);
				case WorkoutType.FtpTest20Minutes:
					return new WorkoutFtpTest20Controller(workoutTraining);
				default:
					throw new ArgumentOutOfRangeException(nameof(testType), testType, "Unknown test type.");
			}
		}
	}
}
