/*
 * Training session lifecycle: initialized, running, terminated.
 */
namespace Sydenor.Backend.Career.Session
{
    public enum CareerTrainingSessionState
    {
        Initialized, 
        Running,
        Terminated,
    }
}
