/*
 * A queued warm-up step for a scheduled event. It keeps starting warm-up until that succeeds, then
 * watches the network controller's seconds to start. Once 3 or fewer seconds remain and the event
 * may start, it finishes warm-up and seeds the countdown with the exact remaining time, so the
 * countdown ends on schedule.
 */
using NLog;
using PeldaRia.Logging;

namespace Sydenor.Backend.Training.OrchestratedTraining.Controllers.Queued
{
    public class WarmUpEventOrchestratedController : IOrchestratedController, IOrchestratedQueuedUpdatable
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        private readonly RouteTrainingOrchestratedController trainingController;
        private readonly RouteNetworkOrchestratedController networkController;
        private readonly CountdownOrchestratedController countdownController;

        private bool isStarted;
        private bool isFinished;

        public WarmUpEventOrchestratedController(RouteTrainingOrchestratedController trainingController,
            RouteNetworkOrchestratedController networkController, CountdownOrchestratedController countdownController)
        {
            this.trainingController = trainingController;
            this.networkController = networkController;
            this.countdownController = countdownController;
        }

        public bool OrchestratedQueuedUpdate()
        {
            if (!isStarted)
                isStarted = trainingController.TryStartWarmupTraining();

            // A NaN start time logs an error and keeps the step pending, and the check repeats on
            // every update.
            if (double.IsNaN(networkController.SecondsToStart))
            {
                Log.Error("SecondsToStart is NaN, cannot start event training.");
                return false;
            }

            // The 3 matches the countdown's initial seconds. For example, 2.4 seconds left sets
            // the countdown to 2.4.
            if (networkController.SecondsToStart <= 3 && networkController.CanStartEventTraining())
            {
                isFinished = trainingController.TryFinishWarmupTraining(false);
                countdownController.SetCountdownSeconds((float)networkController.SecondsToStart);
            }

            return isFinished;
        }
    }
}
