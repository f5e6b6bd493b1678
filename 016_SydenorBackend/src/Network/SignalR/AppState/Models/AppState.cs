/*
 * Defines the app state interface and the enums that describe a ride session. These cover the
 * camera mode, the overall state, the session type, the training state, the phase and the dialog
 * type. Every enum is serialized through CamelCaseEnumConverter. IAppState exposes only a settable
 * State value.
 */
using System.Text.Json.Serialization;
using Sydenor.Backend.Network.SignalR.AppState.Models.Action;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson;

namespace Sydenor.Backend.Network.SignalR.AppState.Models
{
    public interface IAppState
    {
        public AppStateType State { get; set; }
    }

    [JsonConverter(typeof(CamelCaseEnumConverter))]
    public enum AppRideCameraMode
    {
        Front,
        AutoPanorama
    }
    [JsonConverter(typeof(CamelCaseEnumConverter))]
    public enum AppStateType
    {
        Ride,
        NoRide,
        Undefined
    }
    [JsonConverter(typeof(CamelCaseEnumConverter))]
    public enum AppTrainingSessionType
    {
        Training,
        Workout,
        Event,
        WatchMode,
        PowerControlWorkout,
        SlopeControlWorkout
    }

    [JsonConverter(typeof(CamelCaseEnumConverter))]
    public enum AppStateTrainingState
    {
        None,
        Prepared,
        Running,
        Paused,
        Finished
    }
    [JsonConverter(typeof(CamelCaseEnumConverter))]
    public enum AppTrainingSessionPhaseType
    {
        Loading,
        Warmup,
        Countdown,
        Active,
        Cooldown,
        Summary
    }
    /// <summary>
    /// None sits at value 0, which is the default that the close-dialog methods fall back to.
    /// </summary>
    [JsonConverter(typeof(CamelCaseEnumConverter))]
    public enum AppTrainingSessionDialogType
    {
        None,
        ResumeOrRestartJustRide,
        RideNextDialog,
        PersonalRecordDialog,
        RateRouteDialog,
        RateWorkoutDialog,
        ConfirmTeleport,
        TeleportToFriend,
        NewFtpDialog,
        ConfirmSkipSegment,
        RatePerceivedEffortDialog,
        Generic,
    }
}
