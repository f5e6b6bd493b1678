/*
 * UI helper that joins or leaves a training plan through the training plan manager, and opens the
 * plan's next workout. SetTrainingPlan must be called first, because Join, Leave and FtpPromo read
 * the stored view model. Join and Leave replace that model with the one the manager returns.
 * Opening the next workout goes through an FTP test promo dialog when the plan asks for it and the
 * last FTP test is over 30 days old.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend.Sys;
using Sydenor.Backend.TrainingPlan;
using Sydenor.Backend.TrainingPlan.Model;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User;
using Sydenor.UI.Common.Dialog;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.UIToolkit.Toasts;
using Sydenor.UI.Workout.Dialogs.FtpTestPromo;
using PeldaRia.UI;
using PeldaRia.Utils.Threading;

namespace Sydenor.UI.TrainingPlan.Content.Components
{
    public class TrainingPlanControlComponent
    {
        private ITrainingPlanManager trainingPlanManager;
        private TrainingPlanButtonsViewModel trainingPlan;
        private IUserSettingsManager userSettingsManager;

        public TrainingPlanControlComponent()
        {
            trainingPlanManager = IoC.Get<ITrainingPlanManager>();
            userSettingsManager = IoC.Get<IUserSettingsManager>();
        }

        public void SetTrainingPlan(TrainingPlanButtonsViewModel tp)
        {
            trainingPlan = tp;
        }

        public async Task Join()
        {
            try
            {
                // The returned view model replaces the stored one, so later calls see the updated
                // registration state. Any exception only shows an error toast.
                trainingPlan = await trainingPlanManager.RegisterAsync(trainingPlan.Id, CancellationToken.None);
                new Toast(I18n.Get("TrainingPlanDetailJoinedAndAddedToCalendar"), ToastStyle.Info).Show();
            }
            catch
            {
                new Toast(I18n.Get("TrainingPlanDetailJoinFailed"), ToastStyle.Error).Show();
            }
        }

        public async Task Leave()
        {
            try
            {
                trainingPlan = await trainingPlanManager.LeaveAsync(trainingPlan.Id, CancellationToken.None);
            }
            catch
            {
                new Toast(I18n.Get("TrainingPlanDetailLeaveFailed"), ToastStyle.Error).Show();
            }
        }

        public void GoToNextUnit()
        {
            if (trainingPlan?.NextUnit == null)
                return;

            // Only workout units lead anywhere. Other unit types do nothing.
            if (trainingPlan.NextUnit.UnitType == TrainingPlanUnitType.Workout)
            {
                FtpPromo(() => AddressRedirectionDeeplinkResolver.GoToWorkoutDetail(trainingPlan.NextUnit.UnitId).AsyncCall());
            }
        }

        private bool IsFreshFtpTestNeeded()
        {
            // Uses local time. A last test 31 days ago returns true, and one 29 days ago returns
            // false.
            return userSettingsManager.GetLocalSettings().LastFtpTestDate < DateTime.Now - TimeSpan.FromDays(30);
        }

        private void FtpPromo(Action skip)
        {
            // The dialog gets the skip action, which opens the workout. Without the promo, the
            // action runs immediately.
            if (trainingPlan.ShouldShowFtpPromo && IsFreshFtpTestNeeded())
            {
                var dialog = UIRect.Create<FtpTestPromoDialog>();
                dialog.SetCancellable();
                dialog.SetSkipAction(skip);
                dialog.ShowDialog();
                return;
            }

            skip?.Invoke();
        }
    }
}
