/*
 * Answers whether rider info may be requested for a peer id.
 */
namespace Sydenor.Backend.Multiplayer
{
    public interface IRiderInfoRequestCounter
    {
        public bool CanRequestRiderInfo(int peerId);
    }
}
