/*
 * Specialises the start-over-or-continue dialog for jumping to a friend. It swaps in the
 * translated title, description and continue text, and reports the TeleportToFriend dialog type to
 * the app state provider. It also handles CompApp dialog-action messages, so an incoming Resume or
 * Restart acts like pressing continue or start over. Closing clears the reported dialog state
 * before the base close runs.
 */
using System;

using Caliburn.Micro;
using Sydenor.Backend.Network.SignalR.AppState.Models;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Messages;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Models.IncomingAction;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Riders.Checkers;
using Sydenor.Backend.Translation;

namespace Sydenor.UI.UIToolkit.Common.Dialogs
{
    public class TeleportToFriendDialog : StartOverOrTeleportDialog, IHandle<CompAppActionMessage<CompAppDialogActionData>>
    {
        public TeleportToFriendDialog(ITraining training, PedalingChecker pedalingChecker, Action startOverAction, Action teleportAction) : base(training, pedalingChecker, startOverAction, teleportAction)
        {
            titleLabel.text = I18n.Get("TeleportToFriendDialogTitle");
            descriptionLabel.text = I18n.Get("TeleportToFriendDialogDescription");
            continueButton.text = I18n.Get("TeleportToFriendDialogJumpToFriend").ToUpper();
            // Runs after the base constructor, so this type replaces the ResumeOrRestartJustRide
            // type the base reported.
            appStateProvider?.SetTrainingSessionDialog(AppTrainingSessionDialogType.TeleportToFriend);
        }

        protected override void CloseAnd(Action action)
        {
            // Clears the reported dialog on the buttons, Escape and messages, since they all close
            // through CloseAnd.
            appStateProvider?.CloseTrainingSessionDialog(AppTrainingSessionDialogType.TeleportToFriend);
            base.CloseAnd(action);
        }

        void IHandle<CompAppActionMessage<CompAppDialogActionData>>.Handle(CompAppActionMessage<CompAppDialogActionData> message)
        {
            // Ignores other action types and messages without data; the next check drops actions
            // meant for other dialog types.
            if (message.Action != CompAppIncomingActionType.DialogAction || message.Data == null)
            {
                return;
            }

            if (message.Data.Type != AppTrainingSessionDialogType.TeleportToFriend)
            {
                return;
            }

            if (message.Data.Action == CompAppDialogActionType.Resume)
            {
                // Resume maps to the teleport callback and Restart to starting over; any other
                // action is ignored.
                ResumeAction();
            }
            if (message.Data.Action == CompAppDialogActionType.Restart)
            {
                StartOverAction();
            }
        }
    }
}
