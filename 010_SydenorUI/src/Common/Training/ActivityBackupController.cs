/*
 * Saves backup copies of an in-progress training as activities at regular points, and logs a
 * marker when the application quits during a long enough training. StartMonitoring sets the
 * training and the first due time. Update then calls Backup every frame while that training is in
 * progress, and Backup saves only when training time has reached the due point and no save is
 * pending. ForceBackup drops any pending save and saves at once. A single token-source field marks
 * a save in flight, and that save's continuation clears it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PeldaRia.UI.Controller;
using Sydenor.Backend.Training;
using Sydenor.Backend.Activity;
using Sydenor.Backend.Activity.Model;
using Caliburn.Micro;
using UnityEngine;


namespace Sydenor.UI.Common.Training
{
    public sealed class ActivityBackupController : MonoBehaviourWithLog
    {
        /// <summary>
        /// Minimum training length before any backup, and the gap between periodic backups.
        /// </summary>
        private const double ActivityBackUpTimeStepInSeconds = 30.0;

        /// <summary>
        /// Training time at which the next periodic backup is due.
        /// </summary>
        private double nextBackupTimeInSeconds;
    
        private ITraining training;
        private IActivityManager activityManager;
        private ITrainingActivityFactory trainingActivityFactory;
        /// <summary>
        /// Set while a save is pending; Backup starts no other save while it is set.
        /// </summary>
        private CancellationTokenSource backupCancellationToken;

        
        public bool IsMonitoring { get; private set; }

        
        private void Awake()
        {
            // Fails in Awake if either service is missing from the IoC container, rather than on
            // first use.
            this.activityManager = IoC.Get<IActivityManager>() ?? throw new ArgumentNullException(nameof(IActivityManager), "Can not get IActivityManager instance from IoC");
            this.trainingActivityFactory = IoC.Get<ITrainingActivityFactory>() ?? throw new ArgumentNullException(nameof(ITrainingActivityFactory), "Can not get ITrainingActivityFactory instance from IoC");
        }

        public void StartMonitoring(ITraining targetTraining)
        {
            this.training = targetTraining ?? throw new ArgumentNullException(nameof(targetTraining));
            double elapsedTime = this.training.Time;
            // The first backup is due at 30 s, or at the current time when resuming past that, so
            // a training already at 95 s backs up on the first Update.
            this.nextBackupTimeInSeconds = elapsedTime > ActivityBackUpTimeStepInSeconds ? elapsedTime : ActivityBackUpTimeStepInSeconds;
            this.IsMonitoring = true;
        }

        public void StopMonitoring()
        {
            // Stops Update from backing up; a save already started goes on.
            this.training = null;
        }

        /// <summary>
        /// Saves at once, regardless of the schedule, for trainings of at least 30 s in total.
        /// Passing double.MaxValue satisfies Backup's time checks, and clearing the token removes
        /// the pending-save block.
        /// </summary>
        public void ForceBackup(ITraining targetTraining)
        {
            if (targetTraining.TotalTime < ActivityBackUpTimeStepInSeconds)
            {
                return;
            }

            // Cancels any save in flight and drops its token, so the Backup call below is not
            // blocked by it; that save's continuation disposes its own token later.
            this.backupCancellationToken?.Cancel();
            this.backupCancellationToken = null;

            // Force backup
            this.Backup(double.MaxValue, targetTraining);
        }

        /// <summary>
        /// Returns without saving when the time is under 30 s, earlier than the due point, or a
        /// save is still pending.
        /// </summary>
        private void Backup(double trainingTime, ITraining targetTraining)
        {
            if (trainingTime < ActivityBackUpTimeStepInSeconds || this.nextBackupTimeInSeconds > trainingTime || this.backupCancellationToken != null)
            {
                return;
            }

            try
            {
                // Schedules the next point before building the activity, so a failure below still
                // delays the retry by 30 s; a training at 95 s makes the next backup due at 125.
                this.nextBackupTimeInSeconds = targetTraining.Time + ActivityBackUpTimeStepInSeconds;

                ITrainingActivity activity = this.trainingActivityFactory.CreateActivity(targetTraining, asBackup: true);
                CancellationTokenSource tokenSource = new CancellationTokenSource();
                this.backupCancellationToken = tokenSource;
                // The continuation is queued to the synchronization context current when Backup
                // runs, so the field it touches is changed on that context.
                this.activityManager.SaveAsync(activity, tokenSource.Token).ContinueWith(resultedTask =>
                {
                    tokenSource.Dispose();
                    // Clears the field only if it still holds this save's token; after ForceBackup
                    // it may hold a newer save's token, which must stay.
                    if (this.backupCancellationToken == tokenSource)
                    {
                        this.backupCancellationToken = null;
                    }
                    if (resultedTask.IsFaulted)
                    {
                        this.log.Error(resultedTask.Exception, "Backup activity failed: {Message}", resultedTask.Exception?.Message);
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch (ActivityValidationException exception)
            {
                // Validation failures are logged at the severity the exception carries, and any
                // other exception is logged as an error; neither is rethrown.
                if (exception.Severity == Severity.Error)
                {
                    this.log.Error(exception, "Failed to create activity backup for training: {Message}", exception.Message);
                }
                else if (exception.Severity == Severity.Warn)
                {
                    this.log.Warn(exception, "Failed to create activity backup for training: {Message}", exception.Message);
                }
                else
                {
                    this.log.Info(exception, "Failed to create activity backup for training: {Message}", exception.Message);
                }
            }
            catch (Exception exception)
            {
                this.log.Error(exception, "Failed to create activity backup for training: {Message}", exception.Message);
            }
        }

        private void Update()
        {
            // Skips when there is no training or it is not in progress.
            if (this.training is not {InProgress: true})
            {
                return;
            }

            this.Backup(this.training.Time, this.training);
        }

        private void OnApplicationQuit()
        {
            this.LogGracefulExitMarker("quit");
        }

        /// <summary>
        /// Logs at Error level, and only for a monitored training of at least 30 s in total.
        /// </summary>
        private void LogGracefulExitMarker(string trigger)
        {
            try
            {
                if (this.training == null || this.training.TotalTime < ActivityBackUpTimeStepInSeconds)
                {
                    return;
                }

                this.log.Error("[CrashDetection] Graceful exit during active training [Trigger: {Trigger}, LocalId: {LocalId}, StartTime: {StartTime}]",
                    trigger, this.training.TrainingActivityLocalId, this.training.StartTimeUtc);
            }
            catch (Exception)
            {
                // Suppress all exceptions in cleanup handler
            }
        }

        /// <summary>
        /// Disposes a pending save's token source and clears the fields; with no pending save it
        /// changes nothing.
        /// </summary>
        private void OnDestroy()
        {
            if (this.backupCancellationToken == null)
            {
                return;
            }
            
            this.backupCancellationToken.Dispose();
            this.backupCancellationToken = null;
            this.training = null;
        }
    }


}
