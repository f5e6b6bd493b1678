/*
 * A queued step that retries starting warm-up on each update until it succeeds, and completes only
 * after FinishWarmUp has been called.
 */
namespace Sydenor.Backend.Training.OrchestratedTraining.Controllers.Queued
{
    public class WarmUpOrchestratedController : IOrchestratedController, IOrchestratedQueuedUpdatable
    {
        private readonly RouteTrainingOrchestratedController trainingController;

        private bool isStarted;
        private bool isFinished;

        public WarmUpOrchestratedController(RouteTrainingOrchestratedController trainingController)
        {
            this.trainingController = trainingController;
        }

        public bool OrchestratedQueuedUpdate()
        {
            if (!isStarted)
                isStarted = trainingController.TryStartWarmupTraining();

            return isFinished;
        }

        /// <summary>
        /// Passes false to the finish call and marks the step done whatever that call returns.
        /// </summary>
        public void FinishWarmUp()
        {
            trainingController.TryFinishWarmupTraining(false);
            isFinished = true;
        }
    }
}
