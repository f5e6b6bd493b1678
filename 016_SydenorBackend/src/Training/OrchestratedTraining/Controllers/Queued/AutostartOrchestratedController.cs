using Sydenor.Backend.Training.Riders.Checkers;

namespace Sydenor.Backend.Training.OrchestratedTraining.Controllers.Queued
{
    /// <summary>
    /// Queue step that completes once training runs, or while Prepared as soon as the motion
    /// checker reports the rider is moving.
    /// </summary>
    public class AutostartOrchestratedController : IOrchestratedController, IOrchestratedQueuedUpdatable
    {
        private readonly IOrchestratedTrainingController trainingController;
        private readonly IMotionChecker motionChecker;

        public AutostartOrchestratedController(IOrchestratedTrainingController trainingController, IMotionChecker motionChecker)
        {
            this.trainingController = trainingController;
            this.motionChecker = motionChecker;
        }

        public bool OrchestratedQueuedUpdate()
        {
            // If already in Training, then no need to start autostart when in/after Cooldown
            if (trainingController.State == OrchestratedTrainingState.Training)
                return true;

            // If not in Prepared state, then no need for an autostart check when in WarmUp, TrainingFinished, Cooldown, ...
            if (trainingController.State != OrchestratedTrainingState.Prepared)
                return false;

            // Can start autostart check when in Prepared state
            return motionChecker?.IsActive ?? false;
        }
    }
}
