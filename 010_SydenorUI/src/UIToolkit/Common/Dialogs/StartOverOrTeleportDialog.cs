/*
 * Base for a dialog that asks the rider to start over or continue, with a ten-second countdown
 * whose expiry starts over. The countdown runs only while the pedaling checker reports activity.
 * Every 500 ms a scheduled check polls the checker and resumes or pauses the timeout element. The
 * buttons and Escape go through CloseAnd, which closes the dialog, runs the chosen callback and
 * drops the checker; the timeout element is set up to start over when it ends. Subclasses fill in
 * the labels and can override CloseAnd.
 */
using System;
using Sydenor.Backend.Network.SignalR.AppState.Models;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Riders.Checkers;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Dialogs
{
    public abstract class StartOverOrTeleportDialog : UitkSignalDialog
    {
        private readonly TimeoutElement timeoutElement;
        private readonly Action startOverAction;
        private readonly Action continueAction;
        private readonly TimeSpan timeoutDuration = TimeSpan.FromSeconds(10);
        private PedalingChecker pedalingChecker;
        protected readonly Label titleLabel;
        protected readonly Label descriptionLabel;
        protected readonly Button startOverButton;
        protected readonly Button continueButton;
        public override VisualElement Root { get; }

        protected StartOverOrTeleportDialog(ITraining training, PedalingChecker pedalingChecker, Action startOverAction, Action teleportAction)
        {
            var root = UitkScreensManager.Instance.GetDialogAsset<StartOverOrTeleportDialog>().CloneTree();
            Root = root;
            titleLabel = root.AssertQ<Label>("TitleLabel");
            descriptionLabel = root.AssertQ<Label>("SubtitleLabel");
            startOverButton = root.AssertQ<Button>("StartOverButton");
            continueButton = root.AssertQ<Button>("ContinueButton");
            timeoutElement = root.AssertQ<TimeoutElement>("TimeoutElement");

            // The actions are wrapped in lambdas, so a subclass override of CloseAnd is the one
            // used when a button fires.
            continueAction = () => CloseAnd(teleportAction);
            this.startOverAction = () => CloseAnd(startOverAction);

            this.pedalingChecker = pedalingChecker;

            startOverButton.Clicked(StartOverAction);
            continueButton.Clicked(ResumeAction);

            // appStateProvider comes from the base class and may be null; a subclass can report a
            // different dialog type after this.
            appStateProvider?.SetTrainingSessionDialog(AppTrainingSessionDialogType.ResumeOrRestartJustRide);

            timeoutElement.Set(timeoutDuration, StartOverTimeOuted);

            root.schedule.Execute(() =>
            {
                // Once GetTrainingTime exceeds 30, the timeout element's action is invoked right
                // away instead of waiting for the countdown.
                if (training?.GetTrainingTime() > 30)
                {
                    timeoutElement.TimeoutAction?.Invoke();
                    return;
                }
                this.pedalingChecker?.CheckActivity();
                // A missing checker counts as not pedalling, so the countdown stays paused.
                CheckPedallingChange(this.pedalingChecker?.IsActive ?? false);
            }).Every(500);
        }

        protected override void CloseAnd(Action action)
        {
            base.CloseAnd(action);
            // Dropping the checker makes later scheduled checks report not pedalling, which pauses
            // the timer.
            pedalingChecker = null;
        }

        public override void OnEscape()
        {
            // Escape counts as choosing to start over.
            StartOverAction();
        }

        protected void StartOverAction()
        {
            startOverAction?.Invoke();
        }

        private void StartOverTimeOuted()
        {
            startOverAction?.Invoke();
        }

        protected void ResumeAction()
        {
            continueAction?.Invoke();
        }

        private void CheckPedallingChange(bool isPedalling)
        {
            if (isPedalling)
            {
                timeoutElement.Resume();
            }
            else
            {
                timeoutElement.Pause();
            }
        }
    }
}
