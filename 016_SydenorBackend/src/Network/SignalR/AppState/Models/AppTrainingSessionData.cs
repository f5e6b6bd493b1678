/*
 * Carries the full state of a training session as sent to clients: phase, session kind and
 * identifiers, training state, GUI and social flags, snapshots, countdown, virtual gear, event
 * results, chat and pace partners. It extends the base app state, so State and Dialog come along.
 * Clone produces a separate copy that the provider edits and then compares with the current state
 * before storing it.
 */
namespace Sydenor.Backend.Network.SignalR.AppState.Models
{
    using System.Collections.Generic;
    using System.Text.Json.Serialization;
    using Hubs.Chat;
    using Dialog;
    using Sydenor.Backend.Route.Detail;
    using Sydenor.Backend.Training;

    public class AppTrainingSessionData : AppStateData
    {
        /// <summary>
        /// A new session starts in Loading, and the provider moves it through the other phases.
        /// </summary>
        [JsonPropertyName("phase")]
        [JsonConverter(typeof(AppTrainingSessionPhaseTypeConverter))]
        public AppTrainingSessionPhaseType Phase { get; set; } = AppTrainingSessionPhaseType.Loading;

        [JsonPropertyName("type")]
        [JsonConverter(typeof(AppTrainingSessionTypeConverter))]
        public AppTrainingSessionType Type { get; set; } = AppTrainingSessionType.Unknown;

        /// <summary>
        /// Holds the workout id, the event session id or the route id as text, depending on Type.
        /// </summary>
        [JsonPropertyName("itemId")]
        public string ItemId { get; set; } = string.Empty;

        [JsonPropertyName("routeId")]
        public int RouteId { get; set; }

        [JsonPropertyName("trainingState")]
        [JsonConverter(typeof(AppStateTrainingStateConverter))]
        public AppStateTrainingState TrainingState { get; set; }

        /// <summary>
        /// Defaults to visible; the provider's SetGuiState changes it.
        /// </summary>
        [JsonPropertyName("guiVisible")]
        public bool GuiVisible { get; set; } = true;

        [JsonPropertyName("summary")]
        public AppTrainingSessionSummaryData? Summary { get; set; }

        [JsonPropertyName("sessionId")]
        public System.Guid SessionId { get; set; }
        
        /// <summary>
        /// Gets or sets whether the 'VirtualGearIndicator' is empty, an indication rather if the game is playing.        
        /// </summary>
        [JsonPropertyName("virtualGearIndicator")]
        public AppVirtualGearData? VirtualGearIndicator { get; set; }

        [JsonPropertyName("eventResult")]
        public AppTrainingSessionEventResult? EventResult { get; set; }

        [JsonPropertyName("areKudosAllowed")]
        public bool AreKudosAllowed { get; set; } = true;
        
        [JsonPropertyName("chat")]
        public AppTrainingSessionChatData? Chat { get; set; }
        
        [JsonPropertyName("canTakeSnapshot")]
        public bool CanTakeSnapshot { get; set; } = true;

        [JsonPropertyName("snapshots")]
        public IEnumerable<string>? Snapshots { get; set; }

        [JsonPropertyName("selectedSnapshots")]
        public IEnumerable<string>? SelectedSnapshots { get; set; }

        [JsonPropertyName("canSendKudos")]
        public bool CanSendKudos { get; set; } = true;

        /// <summary>
        /// Countdown in milliseconds while the phase is Countdown and a positive time is known; -1
        /// means no countdown, and the provider writes -1 on every other phase change.
        /// </summary>
        [JsonPropertyName("countdown")] public int Countdown { get; set; } = -1;

        [JsonPropertyName("workoutControlMode")]
        [JsonConverter(typeof(AppTrainingSessionWorkoutControlModeConverter))]
        public ResistanceControlMode? WorkoutControlMode { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the pace partners.        
        /// </summary>
        [JsonPropertyName("pacePartners")]
        public AppTrainingSessionPacePartners? PacePartners { get; set; }

        /// <summary>
        /// Builds a new session object field by field. Nested objects that have a Clone method are
        /// cloned, and the snapshot sequences are copied into new lists, so a later change to the
        /// caller's collection does not reach the copy. Null nested values stay null.
        /// </summary>
        public AppTrainingSessionData Clone()
        {
            return new AppTrainingSessionData
            {
                State = this.State,
                Phase = this.Phase,
                Type = this.Type,
                ItemId = this.ItemId,
                RouteId = this.RouteId,
                TrainingState = this.TrainingState,
                GuiVisible = this.GuiVisible,
                Summary = this.Summary?.Clone(),
                Dialog = this.Dialog,
                SessionId = this.SessionId,
                VirtualGearIndicator = this.VirtualGearIndicator?.Clone(),
                EventResult = this.EventResult?.Clone(),
                AreKudosAllowed = this.AreKudosAllowed,
                Chat = this.Chat?.Clone(),
                CanTakeSnapshot = this.CanTakeSnapshot,
                Snapshots = this.Snapshots == null ? null : new List<string>(this.Snapshots),
                SelectedSnapshots = this.SelectedSnapshots == null ? null : new List<string>(this.SelectedSnapshots),
                CanSendKudos = this.CanSendKudos,
                Countdown = this.Countdown,
                WorkoutControlMode = this.WorkoutControlMode,
                PacePartners = this.PacePartners?.Clone(),
            };
        }
    }
}
