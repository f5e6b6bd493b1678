/*
 * Runs the pedaling checker's activity check once on every orchestrated update.
 */
using Sydenor.Backend.Training.Riders.Checkers;

namespace Sydenor.Backend.Training.OrchestratedTraining.Controllers
{
    public class MotionCheckerOrchestratedController : IOrchestratedController, IOrchestratedUpdatable
    {
        private readonly PedalingChecker motionChecker;

        public PedalingChecker MotionChecker => motionChecker;

        public MotionCheckerOrchestratedController(PedalingChecker motionChecker)
        {
            this.motionChecker = motionChecker;
        }

        public void OrchestratedUpdate()
        {
            motionChecker.CheckActivity();
        }
    }
}
