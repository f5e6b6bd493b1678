/*
 * Athlete details for an upload: id, weight in kilograms, birth year and gender, with gender
 * written as its enum name.
 */
using System;
using System.Text.Json.Serialization;
using Sydenor.Backend.User;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson.Converters;

namespace Sydenor.Backend.Activity.Model.Upload {
	[Serializable]
	public class ValvoLiaAthleteUploadData {
		public string Id { get; set; }
		public double WeightKg { get; set; }
		public int BirthYear { get; set; }
		[JsonConverter(typeof(StringToEnumConverter<UserGender>))]
		public UserGender Gender { get; set; }
	}
}
