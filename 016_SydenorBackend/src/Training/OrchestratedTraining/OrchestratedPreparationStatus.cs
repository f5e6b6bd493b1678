/*
 * Preparation outcome with explicit values: Preparing 0, Success 1, cancellation and failures 2 to
 * 7, Idle 8.
 */
namespace Sydenor.Backend.Training.OrchestratedTraining
{
    public enum OrchestratedPreparationStatus
    {
        Preparing = 0,
        Success = 1,
        Cancelled = 2,
        VideoTimeout = 3,
        ARTimeout = 4,
        ARError = 5,
        MapTimeout = 6,
        MapError = 7,
        Idle = 8
    }
}
