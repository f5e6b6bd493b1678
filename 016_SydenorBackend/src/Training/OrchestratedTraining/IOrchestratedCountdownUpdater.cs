/*
 * Orchestrated controller that raises a float value on each countdown update.
 */
using System;

namespace Sydenor.Backend.Training.OrchestratedTraining
{
    public interface IOrchestratedCountdownUpdater : IOrchestratedController
    {
        event Action<float> CountdownUpdated;
    }
}
