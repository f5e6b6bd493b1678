/*
 * Queued update hook that returns a bool to its caller.
 */
namespace Sydenor.Backend.Training.OrchestratedTraining
{
    public interface IOrchestratedQueuedUpdatable
    {
        bool OrchestratedQueuedUpdate();
    }
}
