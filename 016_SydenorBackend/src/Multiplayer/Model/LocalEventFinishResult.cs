/*
 * Pairs an event finish split result with its finish index.
 */
using MPCommon.Messages;

namespace Sydenor.Backend.Multiplayer.Model
{
    public class LocalEventFinishResult
    {
        public short EventFinishIndex { get; set; }
        public SplitResult EventFinish { get; set; }
    }
}
