/*
 * Holds a settable ghost rider count and an Update method.
 */
namespace Sydenor.UI.Training.GhostRiders
{
    public interface IGhostRidersController
    {
        int GhostRidersCount { get; set; }
        void Update();
    }
}
