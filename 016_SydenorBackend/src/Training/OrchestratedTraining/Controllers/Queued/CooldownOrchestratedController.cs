/*
 * A queued step that tries on every update to start cooldown until that succeeds, and completes
 * only after FinishCooldown has been called.
 */
namespace Sydenor.Backend.Training.OrchestratedTraining.Controllers.Queued
{
    public class CooldownOrchestratedController : IOrchestratedController, IOrchestratedQueuedUpdatable
    {
        private readonly RouteTrainingOrchestratedController trainingController;

        private bool isStarted;
        private bool isFinished;

        public CooldownOrchestratedController(RouteTrainingOrchestratedController trainingController)
        {
            this.trainingController = trainingController;
        }

        public bool OrchestratedQueuedUpdate()
        {
            if (!isStarted)
                isStarted = trainingController.TryStartCooldownTraining();

            return isFinished;
        }

        /// <summary>
        /// Marks the step finished whatever TryFinishCooldownTraining reports, so the next queued
        /// update returns true.
        /// </summary>
        public void FinishCooldown()
        {
            trainingController.TryFinishCooldownTraining();
            isFinished = true;
        }
    }
}
