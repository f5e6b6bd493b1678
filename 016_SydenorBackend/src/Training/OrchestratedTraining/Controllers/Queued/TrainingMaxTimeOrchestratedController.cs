/*
 * On each update, compares the elapsed time of the main, warm-up and cooldown trainings against
 * one limit. As soon as any of them exceeds it, the whole session ends immediately. A missing
 * warm-up or cooldown phase is skipped.
 */
using System;

namespace Sydenor.Backend.Training.OrchestratedTraining.Controllers.Queued
{
    public class TrainingMaxTimeOrchestratedController : IOrchestratedController, IOrchestratedUpdatable
    {
        private readonly RouteTrainingOrchestratedController trainingController;
        private readonly TrainingSessionEndOrchestratedController trainingSessionEndController;
        private readonly double maxTrainingDuration;

        public TrainingMaxTimeOrchestratedController(RouteTrainingOrchestratedController trainingController,
            TrainingSessionEndOrchestratedController trainingSessionEndController, double maxDurationInHours)
        {
            this.trainingController = trainingController;
            this.trainingSessionEndController = trainingSessionEndController;
            // Hours are converted once to seconds, so 2 hours gives 7200, and the training times
            // are compared against that number.
            maxTrainingDuration = TimeSpan.FromHours(maxDurationInHours).TotalSeconds;
        }

        public void OrchestratedUpdate()
        {
            var warmup = trainingController.WarmUpTraining;
            var cooldown = trainingController.CooldownTraining;

            // A time exactly equal to the limit still counts as within it.
            if (trainingController.Training.Time <= maxTrainingDuration &&
                (warmup == null || warmup.Time <= maxTrainingDuration) &&
                (cooldown == null || cooldown.Time <= maxTrainingDuration))
            {
                return;
            }

            trainingSessionEndController.FinishSessionImmediately();
        }
    }
}
