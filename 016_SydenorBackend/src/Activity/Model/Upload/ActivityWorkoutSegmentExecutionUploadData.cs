/*
 * Upload form of one segment's result: score percentage, skipped seconds and average target.
 */
using System;

namespace Sydenor.Backend.Activity.Model.Upload {
	[Serializable]
	public class ActivityWorkoutSegmentExecutionUploadData {
		public double ScorePercentage { get; set; }
		public double SkippedDurationSeconds { get; set; }
		public ActivityWorkoutSegmentTargetUploadData AverageTarget { get; set; }
	}
}
