/*
 * Forwards pause and resume requests to an AR controller and does nothing when built without one,
 * so callers need no null check of their own.
 */
using Sydenor.UI.Training.AR;

namespace Sydenor.UI.Training
{
    public class TrainingPlaybackHelper
    {
        private readonly TrainingARController arController;

        public TrainingPlaybackHelper(TrainingARController arController)
        {
            this.arController = arController;
        }

        public void Resume()
        {
            if (this.arController != null)
            {
                this.arController.Resume();
            }
        }

        public void Pause()
        {
            if (this.arController != null)
            {
                this.arController.Pause();
            }
        }
    }
}
