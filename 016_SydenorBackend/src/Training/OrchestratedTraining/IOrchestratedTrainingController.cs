/*
 * Controller over an orchestrated training that exposes its state and change events. Start, pause
 * and resume are Try methods that return a bool.
 */
using System;

namespace Sydenor.Backend.Training.OrchestratedTraining
{
    public interface IOrchestratedTrainingController : IOrchestratedController
    {
        IOrchestratedTraining Training { get; }
        OrchestratedTrainingState State { get; }

        /// <summary>
        /// Passes the training itself. StateChanged passes the controller's own phase.
        /// </summary>
        event Action<ITraining> TrainingStateChanged;
        event Action<OrchestratedTrainingState> StateChanged;

        bool TryStartTraining();

        bool TryPauseTraining();

        bool TryResumeTraining();
    }
}
