/*
 * Server-time processor that ignores start-time updates and always reports zero correction.
 */
using Sydenor.Backend.Multiplayer.DataAdapter;

namespace Sydenor.Backend.Multiplayer.DataAdapter.Dummy
{
    public class DummyMultiplayerServerTimeProcessor : IMultiplayerServerTimeProcessor
    {
        public void UpdateServerTimeToStart(int time)
        {
        }

        public double ServerTimeCorrection => 0.0;
    }
}
