/*
 * Contract for components that can be ended through one OrchestratedEnd call.
 */
namespace Sydenor.Backend.Training.OrchestratedTraining
{
    public interface IOrchestratedEndable
    {
        void OrchestratedEnd();
    }
}
