using System;
using Sydenor.Backend.Training.Riders;
using PeldaRia.Utils;

namespace Sydenor.Backend.Training.OrchestratedTraining.Controllers.Queued
{
    /// <summary>
    /// Queue step that ends training either on an explicit FinishTraining call or, deferred to the
    /// next update, after the finish line is crossed.
    /// </summary>
    public class TrainingEndOrchestratedController : IOrchestratedController, IOrchestratedQueuedUpdatable,
        IOrchestratedUpdatable, IDisposable
    {
        private readonly RouteTrainingOrchestratedController trainingController;
        private readonly RouteRider mainRider;

        private bool isFinished;
        private bool isFinishLineCrossed;

        public TrainingEndOrchestratedController(RouteTrainingOrchestratedController trainingController)
        {
            this.trainingController = trainingController;

            mainRider = trainingController.RouteTraining.MainRider;
            mainRider.FinishLineCrossed += OnFinishLineCrossed;
        }

        private void OnFinishLineCrossed(IRouteRider rider)
        {
            // NOTE: Can not handle finish line crossed right now because when the main rider is in the EndZWindow,
            //       then the finish line crossed handling finishes training immediately
            //       (Because the time exceeded the training max time)
            isFinishLineCrossed = true;
        }

        /// <summary>
        /// The step completes here even if TryFinishTraining returns false because training is not
        /// running.
        /// </summary>
        public void FinishTraining()
        {
            trainingController.TryFinishTraining();
            isFinished = true;
        }

        public bool OrchestratedQueuedUpdate()
        {
            return isFinished;
        }

        /// <summary>
        /// Handling the crossing here runs it outside the rider's event callback; the flag is
        /// cleared so a crossing is handled once.
        /// </summary>
        public void OrchestratedUpdate()
        {
            if (isFinishLineCrossed)
            {
                trainingController.TryFinishTraining();
                isFinishLineCrossed = false;
            }
        }

        public void Dispose()
        {
            mainRider.FinishLineCrossed -= OnFinishLineCrossed;
        }
    }
}
