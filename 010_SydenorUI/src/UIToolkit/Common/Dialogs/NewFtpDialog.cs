/*
 * Shows a newly determined FTP next to the previous value and runs caller-supplied actions from up
 * to two buttons. The constructor records the dialog in the app state, sets up each button from
 * its optional setting (hiding the button when none is given) and fills the labels. Both button
 * actions go through CloseAnd, which clears the app-state dialog entry before the base close, so a
 * click, the primary countdown, a remote dialog action message and Escape all leave the same state
 * behind. Escape closes without running any button action.
 */
using System;
using Caliburn.Micro;
using JetBrains.Annotations;
using NLog;
using Sydenor.Backend.Network.SignalR.AppState.Models;
using Sydenor.Backend.Network.SignalR.AppState.Models.Dialog;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Messages;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Models.IncomingAction;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Logging;
using PeldaRia.Utils.Formatters;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Dialogs
{
    /// <summary>
    /// A dialog that shows a newly determined FTP value compared with the previous one.
    /// </summary>
    public class NewFtpDialog : UitkSignalDialog, IHandle<CompAppActionMessage<CompAppDialogActionData>>
    {
        public override VisualElement Root { get; }

        public Action PrimaryAction { get; }
        public Action SecondaryAction { get; }

        public NewFtpDialog(double newFtp, double oldFtp, bool isAutoEstimationMode, bool testFtp, string title, string subtitle,
            NewFtpDialogButtonSetting primaryBtnSetting = null, NewFtpDialogButtonSetting secondaryBtnSetting = null) {
            Root = UitkScreensManager.Instance.GetDialogAsset<NewFtpDialog>().CloneTree();

            // Each action closes the dialog and passes the setting's own Action, if any, to
            // CloseAnd; a null setting still yields a working close.
            PrimaryAction = () => CloseAnd(primaryBtnSetting?.Action);
            SecondaryAction = () => CloseAnd(secondaryBtnSetting?.Action);

            // The app state is told the dialog is open before any element lookup, and CloseAnd
            // later clears the same dialog type.
            appStateProvider.SetTrainingSessionDialog(AppTrainingSessionDialogType.NewFtpDialog,
                DialogDataFactory.CreateNewFtpDialogData(newFtp, oldFtp, isAutoEstimationMode, testFtp));

            var primaryButton = Root.AssertQ<Button>("PrimaryButton");
            if (primaryBtnSetting != null) {
                primaryButton.Clicked(PrimaryAction);
                primaryButton.AssertQ<Label>("ButtonText").text = primaryBtnSetting.Text.ToUpper();
                if (!string.IsNullOrEmpty(primaryBtnSetting.ClassName))
                    primaryButton.AddToClassList(primaryBtnSetting.ClassName);

                var timeoutElement = primaryButton.AssertQ<TimeoutElement>("TimeoutElement");
                // A timeout of zero or less pauses and hides the countdown; a positive one, e.g.
                // 10, counts down ten seconds and is given PrimaryAction, the same action a click
                // runs.
                if (primaryBtnSetting.Timeout > 0) {
                    timeoutElement.SetDisplay();
                    timeoutElement.Set(TimeSpan.FromSeconds(primaryBtnSetting.Timeout), PrimaryAction);
                }
                else {
                    timeoutElement.Pause();
                    timeoutElement.SetDisplay(false);
                }
            }
            else {
                primaryButton.SetDisplay(false);
            }

            var secondaryButton = Root.AssertQ<Button>("SecondaryButton");
            if (secondaryBtnSetting != null) {
                secondaryButton.Clicked(SecondaryAction);
                // Unlike the primary button, the text goes straight onto the button and no
                // countdown is set up.
                secondaryButton.text = secondaryBtnSetting.Text.ToUpper();
                if (!string.IsNullOrEmpty(secondaryBtnSetting.ClassName))
                    secondaryButton.AddToClassList(secondaryBtnSetting.ClassName);
            }
            else {
                secondaryButton.SetDisplay(false);
            }

            // Values are cast to int, which truncates: 251.7 shows as "251 W".
            Root.AssertQ<Label>("Ftp").text = $"{(int)newFtp} W";
            Root.AssertQ<Label>("OldFtp").text = $"{(int)oldFtp}";
            Root.AssertQ<Label>("Title").text = title.ToUpper();
            Root.AssertQ<Label>("Subtitle").text = subtitle;

            var ftpChange = Root.AssertQ("FtpChange");
            // Only a strictly higher value gets higher-ftp; an equal value is styled as lower-ftp.
            ftpChange.AddToClassList(newFtp > oldFtp ? "higher-ftp" : "lower-ftp");
        }

        public override void OnEscape() => CloseAnd();

        protected override void CloseAnd(Action action = null) {
            appStateProvider?.CloseTrainingSessionDialog(AppTrainingSessionDialogType.NewFtpDialog);
            base.CloseAnd(action);
        }

        void IHandle<CompAppActionMessage<CompAppDialogActionData>>.Handle(CompAppActionMessage<CompAppDialogActionData> message) {
            // Ignores any message that is not a dialog action, has null data, or targets another
            // dialog type.
            if (message is not { Action: CompAppIncomingActionType.DialogAction, Data: { Type: AppTrainingSessionDialogType.NewFtpDialog } })
                return;

            // Unlisted action values do nothing. A remote Primary still closes the dialog even
            // when the primary button was hidden, since PrimaryAction is always set.
            switch (message.Data.Action) {
                case CompAppDialogActionType.Primary:
                    PrimaryAction?.Invoke();
                    break;
                case CompAppDialogActionType.Secondary:
                    SecondaryAction?.Invoke();
                    break;
            }
        }

        /// <summary>
        /// Text is upper-cased for display; Timeout is in whole seconds and only the primary button
        /// uses it.
        /// </summary>
        public class NewFtpDialogButtonSetting
        {
            public string Text { get; set; } = string.Empty;
            [CanBeNull] public string ClassName { get; set; }
            [CanBeNull] public Action Action { get; set; }
            public int Timeout { get; set; }
        }
    }
}
