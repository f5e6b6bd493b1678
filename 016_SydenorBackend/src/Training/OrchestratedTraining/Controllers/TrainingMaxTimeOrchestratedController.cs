/*
 * Ends a route training session as soon as the main, warm-up or cool-down training runs past a
 * limit configured in hours. Each OrchestratedUpdate reads the three trainings from the route
 * controller. If any training that is present is over the limit, it asks the session end
 * controller to finish immediately.
 */
using System;
using Sydenor.Backend.Training.OrchestratedTraining.Controllers.Queued;
using Sydenor.Backend.Training.Route;

namespace Sydenor.Backend.Training.OrchestratedTraining.Controllers
{
    public class TrainingMaxTimeOrchestratedController : IOrchestratedController, IOrchestratedUpdatable
    {
        private readonly RouteTrainingOrchestratedController trainingController;
        private readonly TrainingSessionEndOrchestratedController trainingSessionEndController;
        private readonly double maxTrainingDuration;

        public TrainingMaxTimeOrchestratedController(RouteTrainingOrchestratedController trainingController, TrainingSessionEndOrchestratedController trainingSessionEndController, double maxDurationInHours)
        {
            this.trainingController = trainingController;
            this.trainingSessionEndController = trainingSessionEndController;
            // Hours are stored as seconds, for example 1.5 hours becomes 5400, and compared
            // directly against the trainings' Time and TotalTime.
            this.maxTrainingDuration = TimeSpan.FromHours(maxDurationInHours).TotalSeconds;
        }

        public void OrchestratedUpdate()
        {
            var warmupTraining = trainingController.WarmUpTraining;
            var cooldownTraining = trainingController.CooldownTraining;
            var training = trainingController.Training;

            // Warm-up and cool-down are optional and are only checked when present; the early
            // return is reached only when every present training is within the limit.
            if (IsWithinMaxDuration(training))
            {
                if (warmupTraining == null || IsWithinMaxDuration(warmupTraining))
                {
                    if (cooldownTraining == null || IsWithinMaxDuration(cooldownTraining))
                        return;
                }
            }

            trainingSessionEndController.FinishSessionImmediately();
        }

        private bool IsWithinMaxDuration(ITraining training)
        {
            // Both values must stay at or below the limit; either one exceeding it counts as over.
            return training.Time <= maxTrainingDuration && training.TotalTime <= maxTrainingDuration;
        }
    }
}
