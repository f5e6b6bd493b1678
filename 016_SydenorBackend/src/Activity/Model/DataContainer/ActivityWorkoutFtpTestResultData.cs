/*
 * JSON container for an FTP test outcome: the workout type, written as its enum name by the string
 * converter, the resulting FTP as an integer, and the index of the last completed test segment.
 */
using System.Text.Json.Serialization;
using Sydenor.Backend.Workout.Model;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson.Converters;

namespace Sydenor.Backend.Activity.Model.DataContainer {
	public class ActivityWorkoutFtpTestResultData {
		[JsonPropertyName("workoutType")]
		[JsonConverter(typeof(StringToEnumConverter<WorkoutType>))]
		public WorkoutType WorkoutType { get; set; }
		[JsonPropertyName("ftp")]
		public int Ftp { get; set; }
		[JsonPropertyName("lastCompletedTestSegmentIndex")]
		public int LastCompletedTestSegmentIndex { get; set; }
	}
}
