/*
 * Message carrying the server-minus-local offset from a successful time sync.
 */
using System;

namespace Sydenor.Backend.Event.ServerTimeSynchronization
{
    public class ServerTimeSynchronizedMessage
    {
        public TimeSpan Offset { get; }

        public ServerTimeSynchronizedMessage(TimeSpan offset)
        {
            Offset = offset;
        }
    }
}
