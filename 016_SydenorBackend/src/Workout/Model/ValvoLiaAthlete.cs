/*
 * Serializable athlete record holding an id, weight in kilograms, birth year and gender. The
 * gender goes to and from JSON as a string through a string-to-enum converter.
 */
using System;
using System.Text.Json.Serialization;
using Sydenor.Backend.User;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson.Converters;

namespace Sydenor.Backend.Workout.Model
{
    [Serializable]
    public class ValvoLiaAthlete
    {
        public string Id { get; set; }

        public double WeightKg { get; set; }
        
        public int BirthYear { get; set; }

        [JsonConverter(typeof(StringToEnumConverter<UserGender>))]
        public UserGender Gender { get; set; }
    }
}
