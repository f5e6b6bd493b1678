using System;
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.Network.SignalR.AppState;
using Sydenor.Backend.Network.SignalR.AppState.Models;
using Sydenor.Backend.Network.SignalR.AppState.Models.Dialog;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Messages;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Models.IncomingAction;
using PeldaRia.Logging;
using PeldaRia.Utils;

namespace Sydenor.Backend.CompApp
{
    /// <summary>
    /// Shows and manages dialogs on the ComApp.
    ///
    /// ComApps with a protocol below <see cref="GenericDialogMinProtocol"/> get the legacy
    /// per-type dialog when the dialog has one. Newer ComApps, and clients that are not
    /// detected as an online ComApp, get the generic server-driven dialog.
    /// </summary>
    public class CompAppDialogService : ICompAppDialogService, IDisposable,
        IHandle<CompAppActionMessage<CompAppDialogActionData>>, IHandle<CompAppConnectionMessage>
    {
        /// <summary>
        /// ComApps reporting a protocol at or above this get the generic dialog. An unknown
        /// protocol counts as 0, so it gets the legacy format.
        /// </summary>
        public const int GenericDialogMinProtocol = 4;
        
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        
        private readonly IEventAggregator messenger;
        private readonly ISignalRAppStateProvider appStateProvider;
        private readonly CompAppHub compAppHub;
        /// <summary>
        /// The dialog that incoming replies are matched against. It is null when no dialog is
        /// tracked, and then every reply is ignored.
        /// </summary>
        private CompAppDialogDefinition current;
        /// <summary>The app dialog type currently occupying AppState.Dialog.</summary>
        private AppTrainingSessionDialogType emittedType;

        public CompAppDialogService(
            IEventAggregator messenger,
            ISignalRAppStateProvider appStateProvider,
            CompAppHub compAppHub)
        {
            this.messenger = messenger;
            this.appStateProvider = appStateProvider;
            this.compAppHub = compAppHub;

            // The service subscribes itself here, so Dispose must be called to stop it from
            // receiving messages.
            messenger.Subscribe(this);
        }

        /// <summary>Opens a web/training/workout app dialog with the given buttons.</summary>
        public void Show(CompAppDialog dialog)
        {
            // Replaces any tracked dialog without closing it first. The old dialog's callbacks
            // can't be reached once it is overwritten.
            current = dialog.Build();
            Emit();
        }

        public void Close()
        {
            CloseInternal(null);
        }
        
        /// <summary>
        /// Closes the tracked dialog only when its content type equals the given type.
        /// </summary>
        public void Close(string dialogType)
        {
            CloseInternal(dialogType);
        }

        private void CloseInternal(string dialogType)
        {
            // With nothing tracked, closing does nothing, so a dialog set by other code stays in
            // AppState.
            if (current == null)
                return;

            // A null type closes whatever is tracked. Any other type that doesn't match leaves the
            // dialog open.
            if (dialogType != null && current.Dialog.DialogType != dialogType)
                return;

            // The slot is closed under the type that was actually emitted. That may be Generic
            // even when the dialog also defines a legacy type.
            var emitted = emittedType;
            // cleanup before close, the close callback may open a new dialog
            current = null;
            appStateProvider.CloseAppDialog(emitted);
        }
        
        /// <summary>
        /// Sets the app dialog in AppState, in the legacy format when the client needs it
        /// and the dialog has one, otherwise in the generic format.
        /// </summary>
        private void Emit()
        {
            if (current == null)
                return;

            // The legacy format needs both an old client and a legacy type on the dialog. A dialog
            // without one goes out generic even to an old ComApp.
            if (!UseGenericFormat() && current.LegacyType != null)
            {
                emittedType = current.LegacyType.Value;
                appStateProvider.SetAppDialog(emittedType, current.LegacyData);
            }
            else
            {
                emittedType = AppTrainingSessionDialogType.Generic;
                appStateProvider.SetAppDialog(AppTrainingSessionDialogType.Generic, current.Dialog);
            }
        }

        private bool UseGenericFormat()
        {
            if (compAppHub.ComAppOnline)
            {
                // Protocol 3 gives legacy and 4 gives generic. Missing device info gives 0, which
                // is legacy.
                return (compAppHub.ConnectedDeviceInfo?.Protocol ?? 0) >= GenericDialogMinProtocol;
            }

            // no online ComApp, the generic format is used
            return true;
        }
        
        /// <summary>
        /// True when AppState still carries the dialog this service emitted,
        /// for a generic dialog it also checks the dialog id.
        /// </summary>
        private bool OwnsDialogSlot()
        {
            if (current == null || appStateProvider.AppState is not AppStateData appState)
                return false;

            if (appState.Dialog?.Type != emittedType)
                return false;

            // Legacy dialogs carry no id, so a matching type alone counts as ownership. Generic
            // dialogs all share one type, so their ids are compared as well.
            return emittedType != AppTrainingSessionDialogType.Generic
                   || (appState.Dialog.Data as GenericDialogData)?.DialogId == current.Dialog.DialogId;
        }

        void IHandle<CompAppActionMessage<CompAppDialogActionData>>.Handle(CompAppActionMessage<CompAppDialogActionData> message)
        {
            if (message.Action != CompAppIncomingActionType.DialogAction || message.Data == null)
                return;

            // Runs before dispatch so that a reply meant for a dialog that replaced ours never
            // fires our callbacks.
            DropDialogWhenSlotLost();

            if (message.Data.Type == AppTrainingSessionDialogType.Generic)
                HandleGenericReply(message.Data);
            else
                HandleLegacyReply(message.Data);
        }

        /// <summary>
        /// When another dialog took the slot over from the dialog tracked here,
        /// the tracked dialog is dropped so its callbacks are not invoked.
        /// </summary>
        private void DropDialogWhenSlotLost()
        {
            if (current == null || OwnsDialogSlot())
                return;

            Log.Debug("Dropping a tracked dialog whose slot was taken over [Type: {Type}]", current.Dialog.DialogType);
            current = null;
        }

        private void HandleGenericReply(CompAppDialogActionData reply)
        {
            if (reply.Action != CompAppDialogActionType.Press)
            {
                Log.Warn("Received a generic dialog reply with an unexpected action [Action: {Action}]", reply.Action);
                return;
            }

            if (reply.Data is not GenericDialogActionData replyData)
                return;

            // a reply for a dialog this service no longer shows, e.g. its dismiss after the client
            // already emitted the next dialog. Ignored, its callbacks must not be invoked.
            if (current == null || replyData.DialogId != current.Dialog.DialogId)
            {
                Log.Warn("Received a generic dialog reply for a dialog that is no longer shown [DialogId: {DialogId}]", replyData.DialogId);
                return;
            }

            InvokeButton(replyData.ButtonId);
        }

        private void HandleLegacyReply(CompAppDialogActionData reply)
        {
            // a reply for a dialog this service no longer shows, e.g. a dismiss after
            // its dialog was closed and the next one emitted. Ignored, its callbacks must not be invoked.
            if (current?.LegacyType != reply.Type)
                return;

            // An action missing from the map, or a missing map, falls back to the dialog's dismiss
            // button.
            if (current.LegacyActionMap == null || !current.LegacyActionMap.TryGetValue(reply.Action, out var buttonId))
            {
                buttonId = current.Dialog.DismissAction;
                if (buttonId == null)
                {
                    Log.Warn("Received a legacy dialog reply with an unmapped action and no dismiss fallback [Type: {Type}, Action: {Action}]",
                        reply.Type, reply.Action);
                    return;
                }
            }

            InvokeButton(buttonId);
        }

        private void InvokeButton(string buttonId)
        {
            // A null button id is looked up as the empty string, because dictionary keys cannot be
            // null.
            if (!current.Callbacks.TryGetValue(buttonId ?? string.Empty, out var callback))
            {
                Log.Warn("Received a dialog reply with an unknown button [DialogId: {DialogId}, ButtonId: {ButtonId}]",
                    current.Dialog.DialogId, buttonId);
                return;
            }

            // cleanup before the callback, it may open a new dialog
            Close();
            callback.SafeInvoke(handler => handler());
        }

        /// <summary>
        /// When a ComApp connects, the dialog is re-emitted in the format the new client
        /// expects, if it differs from the format emitted before.
        /// </summary>
        void IHandle<CompAppConnectionMessage>.Handle(CompAppConnectionMessage message)
        {
            if (current == null || message?.Action != CompAppState.Connected)
                return;

            DropDialogWhenSlotLost();
            // DropDialogWhenSlotLost may have cleared the tracked dialog.
            if (current == null)
                return;

            // Uses the same choice as Emit. Re-emitting only when the format changes leaves an
            // already matching dialog untouched on the client.
            var compatibleType = UseGenericFormat() || current.LegacyType == null
                ? AppTrainingSessionDialogType.Generic
                : current.LegacyType.Value;

            if (compatibleType != emittedType)
                Emit();
        }

        public void Dispose()
        {
            messenger.Unsubscribe(this);
        }
    }
}
