/*
 * Links the personal-records screen to the training-session dialog state. It remembers how many
 * records were set and reports the open dialog with that count when the screen appears. On close
 * it reports the dialog closed before closing the screen, and Close is reached both from the
 * continue button and from an incoming dialog action message for this dialog type.
 */
using System;
using System.Collections.Generic;
using Sydenor.Backend.Network.SignalR.AppState;
using Sydenor.Backend.Network.SignalR.AppState.Models;
using Sydenor.Backend.Network.SignalR.AppState.Models.Dialog;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Messages;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Models.IncomingAction;
using Sydenor.Backend.PersonalRecords.Model;
using Caliburn.Micro;
using Sydenor.UI.UIToolkit.Common;

namespace Sydenor.UI.UIToolkit.PersonalRecords
{
    /// <summary>
    /// Controller for <see cref="PersonalRecordsScreen"/>.
    /// </summary>
    public class PersonalRecordsScreenController : UitkScreenController, IHandle<CompAppActionMessage<CompAppDialogActionData>>
    {
        private PersonalRecordsScreen screen;
        private ISignalRAppStateProvider signalRAppStateProvider;

        /// <summary>
        /// Full record count from Set, not the at most four cards shown; it stays 0 if Set has not
        /// run before OnAppear.
        /// </summary>
        private int recordCount;
        
        public override void OnAppear(bool pushed)
        {
            base.OnAppear(pushed);
            
            signalRAppStateProvider?.SetTrainingSessionDialog(AppTrainingSessionDialogType.PersonalRecordDialog, new PersonalRecordDialogData { PersonalRecordQty = recordCount});
        }

        protected override void Awake()
        {
            base.Awake();
            
            screen = baseScreen as PersonalRecordsScreen;
            // Resolved from the IoC container; the calls on it are null-conditional, so without a
            // provider only the app-state updates are skipped and the screen still closes.
            signalRAppStateProvider = IoC.Get<ISignalRAppStateProvider>();
        }

        public void Set(IReadOnlyCollection<PersonalRecordItem> records)
        {
            recordCount = records.Count;
        }

        public void Close()
        {
            signalRAppStateProvider?.CloseTrainingSessionDialog(AppTrainingSessionDialogType.PersonalRecordDialog);
            screen.Close();
        }

        void IHandle<CompAppActionMessage<CompAppDialogActionData>>.Handle(CompAppActionMessage<CompAppDialogActionData> message)
        {
            if (!CanHandleMessage(message))
            {
                return;
            }
            
            Close();
        }

        private static bool CanHandleMessage(CompAppActionMessage<CompAppDialogActionData> message)
        {
            // A null message gives a null Action, which differs from DialogAction, so it is
            // rejected as well; a message is accepted only if it also carries data whose Type is
            // the personal-record dialog.
            if (message?.Action != CompAppIncomingActionType.DialogAction)
            {
                return false;
            }

            var actionData = message.Data;
            if (actionData == null)
            {
                return false;
            }

            return actionData.Type == AppTrainingSessionDialogType.PersonalRecordDialog;
        }
    }
}
