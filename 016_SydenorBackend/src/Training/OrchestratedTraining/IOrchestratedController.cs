namespace Sydenor.Backend.Training.OrchestratedTraining
{
    /// <summary>
    /// A part of an orchestrated training session, registered by its type; what it takes part in
    /// is told by the other orchestrated interfaces it implements.
    /// </summary>
    public interface IOrchestratedController
    {
    }
}
