/*
 * User snapshot included in activity uploads: weight, power and heart-rate data, device, client,
 * IP, location, age, sex and height. Sex is written as its enum name, and Age is nullable.
 */
using System;
using System.Text.Json.Serialization;
using Sydenor.Backend.User;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson.Converters;

namespace Sydenor.Backend.Activity.Model.Upload {
	[Serializable]
	public class ActivityUserUploadData {
		/// <summary>
		/// This is the only property with an explicit JSON name; the others follow the serializer's
		/// naming settings.
		/// </summary>
		[JsonPropertyName("firebaseUID")]
		public string FirebaseUid { get; set; }
		public double WeightKg { get; set; }
		public ActivityPowerUploadData Power { get; set; }
		public ActivityHeartRateZonesUploadData HeartRate { get; set; }
		public string DeviceId { get; set; }
		public ActivityUserClientUploadData Client { get; set; }
		public string Ip { get; set; }
		public int? Age { get; set; }
		[JsonConverter(typeof(StringToEnumConverter<UserGender>))]
		public UserGender Sex { get; set; }
		public float HeightInMeters { get; set; }
		public ActivityLocationUploadData Location { get; set; }
	}
}
