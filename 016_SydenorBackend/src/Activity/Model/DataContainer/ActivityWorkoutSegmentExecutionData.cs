/*
 * JSON container for one workout segment's result: its score percentage, its skipped seconds and
 * its average target, which stays null unless it is set.
 */
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Activity.Model.DataContainer {
	public class ActivityWorkoutSegmentExecutionData {
		[JsonPropertyName("scorePercentage")]
		public double ScorePercentage { get; set; }
		[JsonPropertyName("skippedDurationSeconds")]
		public double SkippedDurationSeconds { get; set; }
		[JsonPropertyName("averageTarget")]
		public ActivityWorkoutSegmentTargetData AverageTarget { get; set; }
	}
}
