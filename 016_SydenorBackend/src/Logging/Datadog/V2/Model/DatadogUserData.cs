/*
 * Holds the user attribute for a log entry, with FirebaseUid serialized under the JSON name
 * firebaseUid.
 */
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Logging.Datadog.V2.Model
{ // https://docs.datadoghq.com/logs/log_configuration/attributes_naming_convention/#user-related-attributes

   public class DatadogUserData
   {
      [JsonPropertyName("firebaseUid")]
      public string FirebaseUid { get; set; }
   }
}
