/*
 * Upload form of a workout's execution: the total score and per-segment results, with Segments
 * null unless set.
 */
using System;
using System.Collections.Generic;

namespace Sydenor.Backend.Activity.Model.Upload {
	[Serializable]
	public class ActivityWorkoutExecutionUploadData {
		public double TotalScorePercentage { get; set; }
		public List<ActivityWorkoutSegmentExecutionUploadData> Segments { get; set; }
	}
}
