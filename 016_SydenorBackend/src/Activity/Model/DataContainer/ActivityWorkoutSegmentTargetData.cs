/*
 * JSON container that pairs a SydenorAttribute, stored by name through the string converter, with
 * a numeric value.
 */
using System.Text.Json.Serialization;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson.Converters;

namespace Sydenor.Backend.Activity.Model.DataContainer {
	public class ActivityWorkoutSegmentTargetData {
		[JsonPropertyName("type")]
		[JsonConverter(typeof(StringToEnumConverter<SydenorAttribute>))]
		public SydenorAttribute Type { get; set; }
		[JsonPropertyName("value")]
		public double Value { get; set; }
	}
}
