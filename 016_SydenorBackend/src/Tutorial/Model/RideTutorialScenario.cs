/*
 * JSON model of a ride tutorial: an ordered list of steps, each deserialized as a message, click
 * or action step according to its "type" field.
 */
namespace Sydenor.Backend.Tutorial.Model {
    using System.Collections.Generic;
    using System.Text.Json.Serialization;
    using Sydenor.PeldaRia.ThirdParty.SystemTextJson;

    public class RideTutorialScenario {
      [JsonPropertyName("steps")]
      public List<Step> Steps { get; set; }
        
      [JsonPolymorphic(TypeDiscriminatorPropertyName = "type")]
      [JsonDerivedType(typeof(MessageStep), "message")]
      [JsonDerivedType(typeof(ClickStep), "click")]
      [JsonDerivedType(typeof(ActionStep), "action")]
      public abstract class Step {
        /// <summary>
        /// Seconds value read from "appearance", shared by every step kind.
        /// </summary>
        [JsonPropertyName("appearance")]
        public double AppearanceTimeSec { get; set; }
      }
      
      public class MessageStep : Step {
        [JsonPropertyName("title")]
        public string Title { get; set; }
        
        [JsonPropertyName("text")]
        public string Text { get; set; }
        
        [JsonPropertyName("highlight-element")]
        public string HighlightElement { get; set; }
        
        /// <summary>
        /// Seconds value from "duration", kept apart from the appearance time.
        /// </summary>
        [JsonPropertyName("duration")]
        public double DurationTimeSec { get; set; }
      }

      public class ClickStep : Step {
        [JsonPropertyName("target")]
        public string Target { get; set; }
      }
      
      /// <summary>
      /// The constants name the actions the code knows, while ActionType holds whatever string the
      /// JSON carries, as in {"type":"action","action":"hide-message"}.
      /// </summary>
      public class ActionStep : Step {
        public const string SpawnRiders = "spawn-tutorial-riders";
        public const string ToggleDraftingTutorialRider = "toggle-drafting-tutorial-rider";
        public const string HideMessage = "hide-message";
        public const string QuitTutorial = "quit-tutorial";
        
        [JsonPropertyName("action")]
        public string ActionType { get; set; }
      }
    }
}
