namespace Sydenor.Backend.Training.OrchestratedTraining.Controllers.Queued
{
    /// <summary>
    /// Queue step that keeps calling TryStartTraining until the state is Training, since a start
    /// only counts after its countdown.
    /// </summary>
    public class TrainingStartOrchestratedController : IOrchestratedController, IOrchestratedQueuedUpdatable
    {
        private readonly IOrchestratedTrainingController trainingController;

        public TrainingStartOrchestratedController(IOrchestratedTrainingController trainingController)
        {
            this.trainingController = trainingController;
        }

        public bool OrchestratedQueuedUpdate()
        {
            // When already in Training state, then the training was started
            if (trainingController.State == OrchestratedTrainingState.Training)
                return true;

            // Otherwise need to start training
            return trainingController.TryStartTraining();
        }
    }
}
