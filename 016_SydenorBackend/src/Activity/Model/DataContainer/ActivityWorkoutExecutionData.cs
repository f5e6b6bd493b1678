/*
 * JSON container for how a workout was carried out: overall score, skipped seconds and per-segment
 * results. Segments starts as an empty list rather than null.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Activity.Model.DataContainer {
	public class ActivityWorkoutExecutionData {
		[JsonPropertyName("totalScorePercentage")]
		public double TotalScorePercentage { get; set; }
		[JsonPropertyName("skippedDurationSeconds")]
		public double SkippedDurationSeconds { get; set; }
		[JsonPropertyName("segments")]
		public List<ActivityWorkoutSegmentExecutionData> Segments { get; set; } =
			new List<ActivityWorkoutSegmentExecutionData>();
	}
}
