/*
 * Collects the career sessions of the trainings passed to it into a set, skipping null trainings
 * and trainings without a career session.
 */
using System.Collections.Generic;
using Sydenor.Backend.Career.Session;

namespace Sydenor.Backend.Training.OrchestratedTraining.Controllers
{
    public class TrainingCareerSessionOrchestratedController : IOrchestratedController
    {
        public HashSet<CareerTrainingSession> Sessions { get; } = new();

        public void TryAddTrainingCareerSession(ITraining training)
        {
            if(training?.CareerSession != null)
                Sessions.Add(training.CareerSession);
        }
    }
}
