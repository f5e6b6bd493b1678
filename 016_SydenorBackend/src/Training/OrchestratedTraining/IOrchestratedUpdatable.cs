/*
 * Contract with a single OrchestratedUpdate hook and no return value.
 */
namespace Sydenor.Backend.Training.OrchestratedTraining
{
    public interface IOrchestratedUpdatable
    {
        void OrchestratedUpdate();
    }
}
