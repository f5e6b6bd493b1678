/*
 * Pauses a running training when the motion checker reports no motion, and resumes it when motion
 * returns. This happens only on updates while the orchestrated state is Training. Only pauses made
 * here are resumed automatically: the autoResume flag marks them. DisableAutoPauseTemporarily
 * holds off auto pause until training time passes a chosen offset.
 */
using Sydenor.Backend.Training.Riders.Checkers;

namespace Sydenor.Backend.Training.OrchestratedTraining.Controllers
{
    public class AutoPauseResumeOrchestratedController : IOrchestratedController, IOrchestratedUpdatable
    {
        private const float DisableAutoPauseDurationSecondsDefault = 5.0f;
        
        private readonly IOrchestratedTrainingController trainingController;
        private readonly IMotionChecker motionChecker;

        private bool autoResume;
        /// <summary>
        /// Training time before which TryAutoPause does nothing. Its default is 0, so at first
        /// there is no hold-off.
        /// </summary>
        private double allowAutoResumeTimestamp;

        public AutoPauseResumeOrchestratedController(IOrchestratedTrainingController trainingController, IMotionChecker motionChecker)
        {
            this.trainingController = trainingController;
            this.motionChecker = motionChecker;
        }

        public void OrchestratedUpdate()
        {
            if (trainingController.State != OrchestratedTrainingState.Training)
            {
                return;
            }

            switch (trainingController.Training.State)
            {
                case TrainingState.Running:
                    TryAutoPause();
                    break;
                case TrainingState.Paused:
                    TryAutoResume();
                    break;
                default:
                    break;
            }
        }

        public void DisableAutoPauseTemporarily(float seconds = DisableAutoPauseDurationSecondsDefault)
        {
            // For example, Time 120 with the default 5 blocks auto pause until Time reaches 125.
            allowAutoResumeTimestamp = trainingController.Training.Time + seconds;
        }

        private void TryAutoResume()
        {
            if (!autoResume)
            {
                return;
            }
            if (!motionChecker.IsActive)
            {
                return;
            }
            // Cleared before resuming so one auto pause leads to at most one auto resume.
            autoResume = false;
            trainingController.TryResumeTraining();
            motionChecker.Reset(true);   //Restart motion checker to ignore sensors data before resume
        }

        private void TryAutoPause()
        {
            // The training is running, so any earlier automatic pause has ended.
            autoResume = false;
            if (trainingController.Training.Time < allowAutoResumeTimestamp) 
            {
                return;
            }
           
            if (motionChecker.IsActive)
            {
                return;
            }
            // Set only here, so a pause made elsewhere leaves it false and TryAutoResume ignores
            // that pause.
            autoResume = true;
            trainingController.TryPauseTraining();
        }
    }
}
