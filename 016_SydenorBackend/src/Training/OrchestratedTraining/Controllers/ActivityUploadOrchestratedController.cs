/*
 * Turns a finished training into an activity, saves its career session, adds it to the ride
 * session's progress report and starts its upload without waiting for it. Creation or saving
 * errors end the call early: validation errors are dropped quietly and any other error is logged.
 * Upload runs in UploadActivityAsync. A Normal-phase activity and its upload task are kept in
 * MainActivity and UploadMainActivityTask so other code can await that upload's string result.
 */
using System;
using System.Threading;
using PeldaRia.Logging;
using System.Threading.Tasks;
using Sydenor.Backend.Activity;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Career;
using PeldaRia.Utils.Threading;
using NLog;
using Sydenor.Backend.ProgressReport;

namespace Sydenor.Backend.Training.OrchestratedTraining.Controllers
{
    public class ActivityUploadOrchestratedController : IOrchestratedController
    {
        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();

        private readonly ITrainingActivityFactory trainingActivityFactory;
        private readonly CareerManager careerManager;
        private readonly IActivityManager activityManager;
        private readonly IProgressReportCollector progressReportCollector;
        private readonly Guid rideSessionId;

        /// <summary>
        /// Background task for uploading the main activity.
        /// </summary>
        public Task<string> UploadMainActivityTask { get; private set; }
        /// <summary>
        /// Filled by UploadActivityAsync from the first Normal-phase activity; other phases are
        /// uploaded but never stored here.
        /// </summary>
        public ITrainingActivity MainActivity { get; set; }

        public ActivityUploadOrchestratedController(
            ITrainingActivityFactory trainingActivityFactory, 
            CareerManager careerManager, 
            IActivityManager activityManager, 
            IProgressReportCollector progressReportCollector,
            Guid rideSessionId)
        {
            this.trainingActivityFactory = trainingActivityFactory;
            this.careerManager = careerManager;
            this.activityManager = activityManager;
            this.progressReportCollector = progressReportCollector ?? throw new ArgumentNullException(nameof(progressReportCollector));
            this.rideSessionId = rideSessionId;
        }

        public void CreateActivity(ITraining trainingToComplete)
        {
            ITrainingActivity trainingActivity;
            try
            {
                trainingActivity = trainingActivityFactory.CreateActivity(trainingToComplete, false);
                // The session is saved only after the activity was created. If either step throws,
                // nothing is reported or uploaded.
                careerManager.SaveSession(trainingToComplete.CareerSession);
            }
            catch (Exception e)
            {
                // ActivityValidationException ends the call without a log entry; any other
                // exception is logged with the training type.
                if (e is not ActivityValidationException)
                {
                    Log.Error(e, "Unexpected error when creating activity from training [TrainingType: {TrainingId}]", trainingToComplete.TrainingType);
                }
                return;
            }

            // Route trainings pass their segment results and workout trainings their completion
            // flag; other training kinds pass null and false.
            progressReportCollector.AddActivity(
                rideSessionId, trainingActivity, trainingToComplete.CareerSession,
                (trainingToComplete as RouteTraining)?.SegmentResults,
                (trainingToComplete as WorkoutTraining)?.CountsAsCompleted ?? false);
            // The returned task is not awaited here, so CreateActivity returns while the upload
            // may still be running.
            UploadActivityAsync(trainingActivity).AsyncCall();
        }

        private async Task UploadActivityAsync(ITrainingActivity activity)
        {
            // The upload starts before the phase check, so the task already exists when it is
            // stored below.
            Task<string> uploadTask = activityManager.UploadActivityAsync(activity, CancellationToken.None);
            if (activity.ActivityPhase == ActivityPhase.Normal)
            {
                // A second Normal-phase activity throws inside this async method after its upload
                // has already started, and MainActivity keeps the first one.
                if (MainActivity != null)
                {
                    throw new Exception("MainActivity is already set - there should ever be only one activity.");
                }

                MainActivity = activity;
                UploadMainActivityTask = uploadTask;
            }
            await uploadTask;
        }
    }
}
