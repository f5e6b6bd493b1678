/*
 * Outcome of sending kudos: success, cooldown, not allowed or error.
 */
namespace Sydenor.Backend.Training.OrchestratedTraining.Controllers
{
    public enum SendKudosResult
    {
        Success,
        Cooldown,
        NotAllowed,
        Error
    }
}
