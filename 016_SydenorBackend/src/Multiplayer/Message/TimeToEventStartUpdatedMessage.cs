/*
 * Carries milliseconds to the event start, a correction in seconds and when the server value was
 * updated.
 */
using System;

namespace Sydenor.Backend.Multiplayer.Message
{
    public class TimeToEventStartUpdatedMessage
    {
        public int MillisecondsToStart { get; set; }
        public double CorrectionToStartSeconds { get; set; }
        public DateTime ServerMillisecondsToStartUpdateTimestamp { get; set; }
    }
}
