/*
 * Keeps the after-ride training insights of a ride session up to date on the screen and manages
 * the companion-app dialog that goes with it. Init records the session and the insights and ride
 * training load already shown, then queues a refresh on the UI thread. That refresh, and every
 * training-load message, re-reads the collector's activities. Only when the insights object or the
 * load differs from what was last shown does it build new view models and pass them to the screen.
 * The dialog is shown on appear, closed on close and whenever the screen stops being on top, and
 * its continue action closes the screen.
 */
using System;
using Caliburn.Micro;
using Sydenor.Backend;
using Sydenor.Backend.Activity.Delayed;
using Sydenor.Backend.CompApp;
using Sydenor.Backend.ProgressReport;
using Sydenor.Backend.ProgressReport.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common;
using Sydenor.UI.Common.ScreenSystem;
using UnityEngine;

namespace Sydenor.UI.UIToolkit.ProgressReport
{
    public class ProgressReportScreenController : UitkScreenController, IHandle<TopScreenChanged>, IHandle<SydenorTrainingLoadReceivedMessage>
    {
        private const string CompAppDialogType = "progressReport";
        private const string ContinueButtonId = "continue";

        private ProgressReportScreen screen;

        private ICompAppDialogService compAppDialogService;
        private IProgressReportCollector progressReportCollector;
        private ProgressReportViewModelFactory progressReportViewModelFactory;

        private Guid rideSessionId;
        /// <summary>
        /// Last values passed to the screen. Insights are compared by reference, the load by value.
        /// </summary>
        private SoldeTia.Bff.Model.Response.TrainingInsightsContractData shownTrainingInsights;
        private int? shownRideTrainingLoad;

        protected override void Awake()
        {
            base.Awake();

            screen = baseScreen as ProgressReportScreen;
            compAppDialogService = IoC.Get<ICompAppDialogService>();
            progressReportCollector = IoC.Get<IProgressReportCollector>();
            progressReportViewModelFactory = IoC.Get<ProgressReportViewModelFactory>();
        }

        public void Init(Guid rideSessionId)
        {
            this.rideSessionId = rideSessionId;

            var activities = progressReportCollector.GetActivities(rideSessionId);
            // Seeded from current data, so the queued refresh changes the screen only if the data
            // moved in between.
            shownTrainingInsights = activities.TrainingInsightsAfter();
            shownRideTrainingLoad = activities.RideTrainingLoad();

            Execute.BeginOnUIThread(RefreshTrainingInsights);
        }

        public override void OnAppear(bool pushed)
        {
            base.OnAppear(pushed);

            // Pressing continue in the dialog closes this screen.
            compAppDialogService?.Show(CreateCompAppDialog(CloseFromCompApp));
        }

        public override void OnClose()
        {
            compAppDialogService?.Close(CompAppDialogType);

            base.OnClose();
        }

        void IHandle<TopScreenChanged>.Handle(TopScreenChanged message)
        {
            // Also closes the dialog when the controller has been destroyed.
            if (IsDestroyed || !baseScreen.IsOnTop)
            {
                compAppDialogService?.Close(CompAppDialogType);
            }
        }

        void IHandle<SydenorTrainingLoadReceivedMessage>.Handle(SydenorTrainingLoadReceivedMessage message)
        {
            // The message contents are not used; the refresh re-reads everything from the
            // collector.
            RefreshTrainingInsights();
        }

        /// <summary>
        /// Re-reads only the training-insights block.
        /// </summary>
        private void RefreshTrainingInsights()
        {
            if (IsDestroyed)
            {
                return;
            }

            var activities = progressReportCollector.GetActivities(rideSessionId);
            var trainingInsights = activities.TrainingInsightsAfter();
            var rideTrainingLoad = activities.RideTrainingLoad();

            // Reference comparison: a new insights object with equal contents still counts as a
            // change.
            if (ReferenceEquals(trainingInsights, shownTrainingInsights) && rideTrainingLoad == shownRideTrainingLoad)
            {
                return;
            }

            shownTrainingInsights = trainingInsights;
            shownRideTrainingLoad = rideTrainingLoad;

            // May be null when there is no progress-before-ride record.
            var previous = progressReportCollector.GetProgressBeforeRide(rideSessionId)?.TrainingInsights;

            var (model, compAppPromo) = progressReportViewModelFactory
                .CreateTrainingInsightsAfterRide(previous, activities);
            screen.SetTrainingInsights(model, compAppPromo);
        }

        internal static CompAppDialog CreateCompAppDialog(Action onContinue)
        {
            return CompAppDialog.Confirm(CompAppDialogType)
                .Title(I18n.Get("ProgressReportTitle"))
                .Button(ContinueButtonId, I18n.General.Get("continueButton"), "primary", onContinue)
                .DismissAs(ContinueButtonId);
        }

        private void CloseFromCompApp()
        {
            // The dialog callback can arrive after this controller has been destroyed.
            if (!IsDestroyed)
            {
                screen.Close();
            }
        }
    }
}
