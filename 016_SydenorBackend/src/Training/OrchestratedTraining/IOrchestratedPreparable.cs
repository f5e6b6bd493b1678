/*
 * Exposes a component's preparation status, from Preparing through success, failures or Idle.
 */
namespace Sydenor.Backend.Training.OrchestratedTraining
{
    public interface IOrchestratedPreparable
    {
        OrchestratedPreparationStatus PreparationStatus { get; }
    }
}
