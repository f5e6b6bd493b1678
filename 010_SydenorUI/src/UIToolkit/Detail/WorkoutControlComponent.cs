using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PeldaRia.Utils.Threading;
using Sydenor.Backend.Challenge;
using Sydenor.Backend.Challenge.Models;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.Backend.Training.Command;
using Sydenor.Backend.Utils.Training;
using Sydenor.Backend.Workout;
using Sydenor.Backend.Workout.Model;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Caliburn.Micro;
using Sydenor.Backend.Translation;
using UnityEngine;

namespace Sydenor.UI.UIToolkit.Detail
{
    /// <summary>
    /// Holds the start and favourite logic for the detail-page workout buttons, including the
    /// FTP-test target value kept in IWorkoutManager.
    /// </summary>
    public class WorkoutControlComponent
    {
        private readonly IChallengeManager challengeManager;
        private readonly IWorkoutManager workoutManager;
        private WorkoutButtonsViewModel workout;
        private bool fromInactiveTrainingPlan;
        private bool userManuallyChangedFtp;

        /// <summary>
        /// A manual FTP change makes the override ignored, so the manager works out the target from
        /// its own state.
        /// </summary>
        public float InitialTargetFtp => workoutManager.GetTargetFtp(userManuallyChangedFtp ? null : workout?.FtpOverride);

        public WorkoutControlComponent()
        {
            challengeManager = IoC.Get<IChallengeManager>();
            workoutManager = IoC.Get<IWorkoutManager>();
        }

        public void Set(WorkoutButtonsViewModel data, bool userManuallyChangedFtp = false)
        {
            // The stored target FTP belongs to one workout; it is cleared when a different workout
            // id arrives so it does not carry over.
            if (workout != null && data != null && workout.Id != data.Id)
            {
                workoutManager.ClearTargetFtp();
            }

            workout = data;
            fromInactiveTrainingPlan = data.FromInactiveTrainingPlan;
            this.userManuallyChangedFtp = userManuallyChangedFtp;

            // For an FTP test the target is either the user-edited FTP or cleared, leaving the
            // manager default.
            if (data != null && data.WorkoutType == WorkoutType.FtpTest20Minutes)
            {
                if (userManuallyChangedFtp)
                {
                    workoutManager.SetFtpTestsTargetFtp(data.UserFtp);
                }
                else
                {
                    workoutManager.ClearTargetFtp();
                }
            }
        }

        public async Task ToggleFavoritesButton(bool isFavourite)
        {
            if (isFavourite)
                await workoutManager.RemoveWorkoutFromFavouriteCollection(workout.Id);
            else
                await workoutManager.AddWorkoutToFavouriteCollection(workout.Id);
        }

        private void StartWorkout()
        {
            if (workout == null)
                return;

            TrainingPrepareSettingsData trainingPrepareSettingsData =
                TrainingPrepareSettingsData
                    .CreateWorkout(workout.Id, workout.RouteId, false);

            UIController.Instance.AppCommandDispatcher.Dispatch(new StartTrainingCommand(trainingPrepareSettingsData));
        }

        public void UpdateTargetFtp(float value)
        {
            // The widget reports floats; the manager keeps whole watts, so 252.6 becomes 253.
            workoutManager.SetFtpTestsTargetFtp(Mathf.RoundToInt(value));
        }

        public void ShowWorkoutOptionsPanel()
        {
            if (workout == null)
                return;

            Screens.Push(new WorkoutSettingsScreenAddress(workout.Id, workout.RouteId));
        }

        /// <summary>
        /// Returns true only when the start button was pressed; cancel or any other dismissal
        /// returns false.
        /// </summary>
        private async Task<bool> ShowTrainingPlanNotJoinedDialog()
        {
            var dialog = new SimpleUitkDialog(
                I18n.Get("StartWorkoutButton"),
                I18n.Get("TrainingPlanNotJoinedDialogMessage"),
                new SimpleUitkDialog.ButtonDefinition(
                    SimpleUitkDialog.ButtonStyle.Alternative,
                    I18n.Get("TrainingPlanNotJoinedDialogCancelButton"),
                    closeDialog: true),
                new SimpleUitkDialog.ButtonDefinition(
                    SimpleUitkDialog.ButtonStyle.Default,
                    I18n.Get("StartWorkoutButton"),
                    closeDialog: true,
                    result: true));
            Screens.ShowUitkDialog(dialog);
            var result = await dialog.Lifetime.Task;
            return result is true;
        }

        public async Task StartButtonClicked()
        {
            // Starting a workout from a training plan the user has not joined must be confirmed
            // before anything else happens.
            if (fromInactiveTrainingPlan)
            {
                if (!await ShowTrainingPlanNotJoinedDialog())
                    return;
            }

            IReadOnlyList<ChallengeItem> workoutChallenges =
                await challengeManager.GetWorkoutChallengesAsync(workout.Id);

            // Only the first challenge linked to the workout is offered.
            ChallengeItem challenge = workoutChallenges.FirstOrDefault();

            if (challenge is not null)
            {
                OngoingChallengeDialog ongoingChallengeDialog = new OngoingChallengeDialog(challenge);
                Screens.ShowUitkDialog(ongoingChallengeDialog);
                object result = await ongoingChallengeDialog.Lifetime.Task;

                // Any answer other than Join still starts the workout, just without registration.
                if (result is OngoingChallengeDialog.Result ongoingChallengeDialogResult &&
                    ongoingChallengeDialogResult == OngoingChallengeDialog.Result.JoinChallenge)
                {
                    await challengeManager.RegisterToChallengeAsync(challenge.Id);
                }
            }

            // Also runs after the challenge dialog is declined; only the training-plan dialog can
            // stop the start.
            StartWorkout();
        }
    }
}
