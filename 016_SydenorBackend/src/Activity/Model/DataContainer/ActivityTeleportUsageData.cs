/*
 * JSON container for one teleport during an activity: when it happened, in elapsed and moving
 * seconds from the start, and the distance in meters just before and after the jump.
 */
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Activity.Model.DataContainer {
	public class ActivityTeleportUsageData {
		[JsonPropertyName("elapsedTimeSecondsFromStart")]
		public double ElapsedTimeSecondsFromStart { get; set; }
		[JsonPropertyName("movingTimeSecondsFromStart")]
		public double MovingTimeSecondsFromStart { get; set; }
		[JsonPropertyName("beforeJumpDistanceMeters")]
		public double BeforeJumpDistanceMeters { get; set; }
		[JsonPropertyName("afterJumpDistanceMeters")]
		public double AfterJumpDistanceMeters { get; set; }
	}
}
