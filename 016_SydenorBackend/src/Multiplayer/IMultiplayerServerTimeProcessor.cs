/*
 * Takes the server's time-to-start as an int and exposes a correction value.
 */
namespace Sydenor.Backend.Multiplayer
{
    public interface IMultiplayerServerTimeProcessor
    {
        void UpdateServerTimeToStart(int time);
        double ServerTimeCorrection { get; }
    }
}
