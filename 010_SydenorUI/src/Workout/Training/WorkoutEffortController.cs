using System.Linq;
using Sydenor.Backend.Training;
using Sydenor.Backend.Workout.Model;

namespace Sydenor.UI.Workout.Training
{
	public class WorkoutEffortController
	{
		/// <summary>
		/// Each step moves the multiplicator by 2 percentage points, so ten presses take 1.0 to 1.2
		/// and 1.0 to 0.8.
		/// </summary>
		private const double EffortMultiplicatorStep = 0.02d;

		public WorkoutRunEffortData EffortData => training.EffortData;

		public WorkoutDetail ModifiedWorkout { get; }

		public System.Action<WorkoutDetail> OnWorkoutModified { get; set; }

		private readonly WorkoutDetail originalWorkout;
		private readonly WorkoutTraining training;

		/// <summary>
		/// Keeps the untouched workout as the base, so every effort change scales from the original
		/// values rather than compounding on earlier changes.
		/// </summary>
		public WorkoutEffortController(WorkoutTraining newTraining)
		{
			training = newTraining;
			originalWorkout = newTraining.Workout;
			ModifiedWorkout = originalWorkout.DeepCopy();
		}

		public void SkipSegment()
		{
			var currentIntervalIdx = ModifiedWorkout.GetIntervalIndex(training.WorkoutTime);
			// Seconds left until the end of the current interval: with intervals of 60 and 120 s
			// and the ride at 90 s, 180 - 90 = 90 s are skipped.
			var skippedTime = ModifiedWorkout.Intervals.Take(currentIntervalIdx + 1).Sum(i => i.Duration) - training.WorkoutTime;
			PerformSkip(skippedTime);
		}

		public void SkipToLastSegment()
		{
			// Skips to one second past the start of the last interval: with intervals 60, 120 and
			// 300 s at 90 s, 180 - 90 + 1 = 91 s.
			var skippedTime = ModifiedWorkout.Intervals.Take(ModifiedWorkout.Intervals.Count - 1).Sum(i => i.Duration) - training.WorkoutTime + 1; // the last second is skipped as well
			PerformSkip(skippedTime);
		}

		public void IncreaseResistance()
		{
			ChangeEffort(training.EffortMultiplicator + EffortMultiplicatorStep);
		}

		public void DecreaseResistance()
		{
			ChangeEffort(training.EffortMultiplicator - EffortMultiplicatorStep);
		}

		/// <summary>
		/// These bounds only report the limits for the UI; clamping is left to
		/// SetEffortMultiplicator.
		/// </summary>
		public bool MultiplicatorAtMinimum => training.EffortMultiplicator <= 0.5;

		public bool MultiplicatorAtMaximum => training.EffortMultiplicator >= 1.5;

		public void ResetResistance()
		{
			ChangeEffort(1);
		}

		private void PerformSkip(double skippedTime)
		{
			training.Skip(skippedTime);
		}

		/// <summary>
		/// Nothing is rescaled or announced unless the training accepted the new multiplicator.
		/// </summary>
		private void ChangeEffort(double value)
		{
			var updated = training.SetEffortMultiplicator(value);
			if (!updated)
			{
				return;
			}

			var currentIntervalIdx = ModifiedWorkout.GetIntervalIndex(training.WorkoutTime);
			var modifiedIntervals = ModifiedWorkout.Intervals;
			var multiplicator = (float) training.EffortMultiplicator;

			// Only the current and later intervals are rescaled; finished ones keep their values.
			// Indices must match between the copy and the original.
			for (var i = currentIntervalIdx; i < modifiedIntervals.Count; i++)
			{
				var modifiedInterval = modifiedIntervals[i];

				// Never touch the ramp test. The start and end intervals with test power value is what triggers that the ramp test is in progress. Modifying these segments interferes with the Bluetooth control during the test.
				// However, if the ramp test is set to Standard workout type, it's fine to change the resistance.
				if (modifiedInterval.IsTestSegment && ModifiedWorkout.IsRampTest)
				{
					continue;
				}
				
				var originalInterval = originalWorkout.Intervals[i];
				// Always multiply the original value, so resetting to 1 restores the exact planned
				// targets.
				modifiedInterval.SetPrimaryValue(originalInterval.PrimaryValue * multiplicator);
				modifiedInterval.SetSecondaryValue(originalInterval.SecondaryMin * multiplicator, originalInterval.SecondaryMax * multiplicator);
				modifiedInterval.SetPrimaryStartEndValue(originalInterval.PrimaryStartValue * multiplicator, originalInterval.PrimaryEndValue * multiplicator);
			}

			OnWorkoutModified?.Invoke(ModifiedWorkout);
		}
	}
}
