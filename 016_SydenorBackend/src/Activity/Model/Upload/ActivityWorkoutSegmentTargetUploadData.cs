using System;
using System.Text.Json.Serialization;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson.Converters;

namespace Sydenor.Backend.Activity.Model.Upload {
	[Serializable]
	public class ActivityWorkoutSegmentTargetUploadData {
		/// <summary>
		/// Serialized as the SydenorAttribute name, not its number, so member names are part of
		/// the wire format.
		/// </summary>
		[JsonConverter(typeof(StringToEnumConverter<SydenorAttribute>))]
		public SydenorAttribute Type { get; set; }
		public double Value { get; set; }
	}
}
