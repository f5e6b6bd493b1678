/*
 * Declares the contract for a provider that holds an app state object and a device name, and
 * raises three events: app state changes, ride data changes and sent actions. Its setters cover a
 * training session's countdown, state, dialogs, phase, summary and ride data, plus GUI visibility,
 * kudos, snapshots, virtual gear, pace partners and chat. The same file also holds sets of
 * lowercase string constants for generic dialogs.
 */
using System;
using Sydenor.Backend.Network.SignalR.AppState.Models.Action;
using Sydenor.Backend.Network.SignalR.AppState.Models.Dialog;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Utils.Training;

namespace Sydenor.Backend.Network.SignalR.AppState
{
    using System.Collections.Generic;
    using AppState.Models;
    using Hubs.Chat;

    public interface ISignalRAppStateProvider
    {
        event EventHandler<AppStateEventArgs> AppStateChanged;
        event EventHandler<RideDataEventArgs> RideDataChanged;
        event EventHandler<SendActionEventArgs> SendActionEvent;
        IAppState AppState { get; }
        string DeviceName { get; }

        void SetCountdown(float timeToStart);

        void EndTrainingSessionState();
        void StartTrainingSessionState(TrainingPrepareSettingsData trainingPrepareSettings);
        void SetTrainingSessionState(ITraining training);
        void SetTrainingSessionTrainingState(TrainingState state);
        /// <summary>
        /// The data argument defaults to null, so callers can open a dialog that carries no
        /// payload.
        /// </summary>
        void SetTrainingSessionDialog(AppTrainingSessionDialogType type, IDialogData data = null);
        /// <summary>
        /// This overload takes an updater instead of a ready object. The new() constraint lets an
        /// implementation create the T instance itself and pass it to updateFunc to fill in.
        /// </summary>
        void SetTrainingSessionDialog<T>(AppTrainingSessionDialogType type, Action<T> updateFunc = null) where T : IDialogData, new();
        /// <summary>
        /// Defaults to None, so callers can close a dialog without naming its type.
        /// </summary>
        void CloseTrainingSessionDialog(AppTrainingSessionDialogType type = AppTrainingSessionDialogType.None);

        void SetAppDialog(AppTrainingSessionDialogType type, IDialogData data = null);
        void CloseAppDialog(AppTrainingSessionDialogType type = AppTrainingSessionDialogType.None);

        void SetTrainingSessionPhase(AppTrainingSessionPhaseType phase);
        /// <summary>
        /// The summary is passed together with the Guid of the session it belongs to.
        /// </summary>
        void SetTrainingSessionSummary(AppTrainingSessionSummaryData summaryData, Guid sessionId);

        /// <summary>
        /// Instead of new data, the caller passes a callback that edits the AppTrainingSessionData
        /// in place, along with an action name.
        /// </summary>
        void ChangeTrainingSessionData(string actionName, Action<AppTrainingSessionData> dataUpdate);
        /// <summary>
        /// Two overloads take the ride data either from a whole training or from a single main
        /// rider. Both take an already sorted, read-only list of riders.
        /// </summary>
        void UpdateTrainingRideData(ITraining training, IReadOnlyList<IRouteRider> sortedRiders);
        void UpdateTrainingRideData(IRouteRider mainRider, IReadOnlyList<IRouteRider> sortedRiders);
        void SetGuiState(bool guiVisible);

        void SendAction(SendActionType type, ISendActionData data);
        void SendFlashMessage(string message);
        void SetEventResult(List<UserEventFinishResult> allResults, UserEventFinishResult userResult);
        void SetCanTakeSnapshot(bool canTakeSnapshot);
        /// <summary>
        /// Takes the current gear index and the highest gear index, so the two can be shown as a
        /// position within a range.
        /// </summary>
        void SetCurrentVirtualGear(int currentGearIndex, int maxGearIndex);
        void DisableVirtualGear();
        void SetAreKudosAllowed(bool areKudosAllowed);
        void SetCanSendKudos(bool canSendKudos);
        void UpdateSnapshotsSelection(IEnumerable<string> snapshots);
        void UpdateSnapshots(IEnumerable<string> snapshots, IEnumerable<string> selectedSnapshots);
        void SwitchWorkoutControlMode(ResistanceControlMode mode);
        void SetPacePartners(IList<PacePartnerRider> riders);
        void SetChat(string roomId, RideChatMode userRideMode);
    }
}

namespace Sydenor.Backend.Network.SignalR.AppState.Models.Dialog
{
    /// <summary>
    /// The dialog constants are plain lowercase strings rather than enums, so the values are
    /// carried as text.
    /// </summary>
    public static class GenericDialogLayout
    {
        public const string Confirm = "confirm";
        public const string Celebration = "celebration";
        public const string List = "list";
        public const string Survey = "survey";
    }

    public static class GenericDialogSeverity
    {
        public const string Info = "info";
        public const string Success = "success";
        public const string Warning = "warning";
        public const string Critical = "critical";
    }

    public static class GenericDialogButtonStyle
    {
        public const string Primary = "primary";
        public const string Secondary = "secondary";
        public const string Danger = "danger";
        public const string Subtle = "subtle";
    }

    public static class GenericDialogFallback
    {
        public const string Generic = "generic";
        public const string Hide = "hide";
    }
}
