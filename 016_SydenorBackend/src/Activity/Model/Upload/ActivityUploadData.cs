/*
 * Top-level activity upload payload implementing IActivityData. It bundles attributes, route,
 * workout, event, avatar, user, sensors, laps, pauses, teleport uses and per-attribute timeseries
 * under a local id and a session id. Serialization of individual members is adjusted with
 * System.Text.Json attributes.
 */
using System;
using System.Collections.Generic;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson.Converters;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Activity.Model.Upload
{
	[Serializable]
	public class ActivityUploadData : IActivityData
	{
		/// <summary>
		/// Both ids are serialized through GuidConverter rather than the built-in Guid handling.
		/// </summary>
		[JsonConverter(typeof(GuidConverter))]
		public Guid LocalId { get; set; }
		
		[JsonConverter(typeof(GuidConverter))]
		public Guid SessionId { get; set; }
		public ActivityAttributesUploadData Attributes { get; set; }
		public ActivityRouteUploadData Route { get; set; }
		public ActivityWorkoutUploadData Workout { get; set; }
		public ActivityEventUploadData Event { get; set; }
		public ActivityAvatarUploadData Avatar { get; set; }
		public ActivityUserUploadData User { get; set; }
		public ActivitySensorsUploadData Sensors { get; set; }
		public List<ActivityLapUploadData> Laps { get; set; }
		public List<ActivityPausesUploadData> Pauses { get; set; }
		
		/// <summary>
		/// A custom converter handles this enum-keyed dictionary of double lists.
		/// ActivityRoundingHelper.RoundTimeseries returns a rounded copy of the same shape.
		/// </summary>
		[JsonConverter(typeof(EnumKeyListDictionaryConverter<SydenorAttribute, double>))]
		public IReadOnlyDictionary<SydenorAttribute, IReadOnlyList<double>> Timeseries { get; set; }
		public List<ActivityTeleportUsagesUploadData> TeleportUsages { get; set; }

		/// <summary>
		/// The JSON name is set explicitly, so renaming the property leaves the wire key unchanged.
		/// </summary>
		[JsonPropertyName("valvoLiaAthlete")]
		public ValvoLiaAthleteUploadData ValvoLiaAthlete { get; set; }
	}
}
