/*
 * Creates one WorkoutEffortController for the given workout training and exposes it so other
 * orchestrated controllers can use that same instance.
 */
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.UI.Workout.Training;

namespace Sydenor.UI.Training.OrchestratedTraining.Controllers
{
    public class WorkoutEffortOrchestratedController : IOrchestratedController
    {
        public WorkoutEffortController Controller { get; }


        public WorkoutEffortOrchestratedController(WorkoutTraining training)
        {
            Controller = new WorkoutEffortController(training);
        }
    }
}
