/*
 * Ends the orchestrated session in one of two ways: as a queued step that completes on its first
 * update, or on demand through FinishSessionImmediately, which first finishes whichever warm-up,
 * training or cooldown phase is active. Both paths share a guard, so
 * trainingController.SetSessionFinished is called once.
 */
namespace Sydenor.Backend.Training.OrchestratedTraining.Controllers.Queued
{
    public class TrainingSessionEndOrchestratedController : IOrchestratedController, IOrchestratedQueuedUpdatable
    {
        private readonly RouteTrainingOrchestratedController trainingController;

        private bool isSessionFinished;

        public TrainingSessionEndOrchestratedController(RouteTrainingOrchestratedController trainingController)
        {
            this.trainingController = trainingController;
        }

        public void FinishSessionImmediately()
        {
            // Warm-up is finished with true here, whereas the regular warm-up steps pass false.
            // Any state not listed goes straight to marking the session finished.
            switch (trainingController.State)
            {
                case OrchestratedTrainingState.WarmUp:
                    trainingController.TryFinishWarmupTraining(true);
                    break;
                case OrchestratedTrainingState.Training:
                    trainingController.TryFinishTraining();
                    break;
                case OrchestratedTrainingState.Cooldown:
                    trainingController.TryFinishCooldownTraining();
                    break;
            }

            SetSessionFinished();
        }

        public bool OrchestratedQueuedUpdate()
        {
            SetSessionFinished();
            return true;
        }

        private void SetSessionFinished()
        {
            if (isSessionFinished)
                return;

            trainingController.SetSessionFinished();
            isSessionFinished = true;
        }
    }
}
