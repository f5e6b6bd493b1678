/*
 * Turns the start-over-or-teleport dialog into a resume-or-restart prompt for a route. It replaces
 * the inherited title, description and continue-button texts with translated resume strings, and
 * reports the open dialog type to the app state provider. Closing through CloseAnd clears that
 * state before the base class runs the chosen action. It also handles dialog-action messages, so a
 * Resume or Restart that arrives as a message triggers the same inherited actions as the buttons.
 */
using System;
using Sydenor.Backend.Network.SignalR.AppState.Models;
using Sydenor.Backend.Network.SignalR.AppState.Models.Dialog;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Messages;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Models.IncomingAction;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Riders.Checkers;
using Sydenor.Backend.Translation;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Dialogs
{
    public class ContinueFromLatestPositionOnRouteDialog : StartOverOrTeleportDialog,
        Caliburn.Micro.IHandle<CompAppActionMessage<CompAppDialogActionData>>
    {
        /// <summary>
        /// Evaluated on each read: with showOverlay set, the base style is used; otherwise a style
        /// with a transparent overlay is returned.
        /// </summary>
        public override PlacementStyle Style 
            => showOverlay ? base.Style : new PlacementStyle { OverlayColor = Color.clear };
        
        private readonly bool showOverlay;
        
        public ContinueFromLatestPositionOnRouteDialog(ITraining training, PedalingChecker pedalingChecker, Action startOverAction, Action teleportAction, bool showOverlay = false) : base(training, pedalingChecker, startOverAction, teleportAction)
        {
            this.showOverlay = showOverlay;
            titleLabel.text = I18n.Get("RideScreenContinueFromLastPositionDialogTitle");
            descriptionLabel.text = I18n.Get("RideScreenContinueFromLastPositionDialogDescription");
            continueButton.text = I18n.Get("RideScreenContinueFromLastPositionDialogLastLocationButton").ToUpper();
            // The provider may be null; the dialog then opens without reporting its state.
            appStateProvider?.SetTrainingSessionDialog(AppTrainingSessionDialogType.ResumeOrRestartJustRide);
        }

        protected override void CloseAnd(Action action)
        {
            appStateProvider?.CloseTrainingSessionDialog(AppTrainingSessionDialogType.ResumeOrRestartJustRide);
            base.CloseAnd(action);
        }

        void Caliburn.Micro.IHandle<CompAppActionMessage<CompAppDialogActionData>>.Handle(CompAppActionMessage<CompAppDialogActionData> message)
        {
            // Drops messages of any other action type, messages without data, and dialog actions
            // aimed at other dialog types.
            if (message.Action != CompAppIncomingActionType.DialogAction || message.Data == null)
                return;

            if (message.Data.Type != AppTrainingSessionDialogType.ResumeOrRestartJustRide)
                return;

            // Resume resumes from the last position; Restart starts the route over; any other action is
            // ignored.
            if (message.Data.Action == CompAppDialogActionType.Resume)
                ResumeAction();
            
            if (message.Data.Action == CompAppDialogActionType.Restart)
                StartOverAction();
        }
    }
}
