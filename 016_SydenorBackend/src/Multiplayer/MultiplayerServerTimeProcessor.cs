/*
 * Measures how far the server's countdown to an event start differs from the local estimate. Each
 * server time-to-start value is compared with the gap between the known event start and the
 * current server time. The difference in seconds is stored in ServerTimeCorrection and published
 * on a background thread, together with the raw value and the server time used. When constructed
 * with an event, updates are ignored once that event is running.
 */
using System;
using Caliburn.Micro;
using Sydenor.Backend.Multiplayer.Message;
using Sydenor.Backend.Utils.DateTimeHelper;

namespace Sydenor.Backend.Multiplayer
{
    public class MultiplayerServerTimeProcessor : IMultiplayerServerTimeProcessor
    {
        public MultiplayerServerTimeProcessor(IEventAggregator messenger,
            IServerDateTimeProvider serverDateTimeProvider, DateTime eventStartUtc,
            IMultiplayerEvent multiplayerEvent = null)
        {
            this.messenger = messenger;
            this.serverDateTimeProvider = serverDateTimeProvider;
            this.eventStartUtc = eventStartUtc;
            this.multiplayerEvent = multiplayerEvent;
        }

        public void UpdateServerTimeToStart(int time)
        {
            var serverTimeUtc = serverDateTimeProvider.ServerTimeUtc;

            if (multiplayerEvent is { IsRunning: false } || multiplayerEvent is null)
            {
                // Example: with a start of 12:00:00 and a server time of 11:59:50 the estimate is
                // 10000 ms, so a server value of 9000 gives a correction of -1.0 seconds.
                var currentTimeToStartMs = (eventStartUtc - serverTimeUtc).TotalMilliseconds;
                var updateCorrectionSec = (time - currentTimeToStartMs) / 1000d;

                OnServerTimeUpdated(time, updateCorrectionSec, serverTimeUtc);
            }
        }

        private void OnServerTimeUpdated(int time, double correction, DateTime serverMillisecondsToStartUpdateTimestamp)
        {
            ServerTimeCorrection = correction;

            messenger.PublishOnBackgroundThread(new TimeToEventStartUpdatedMessage()
            {
                MillisecondsToStart = time,
                CorrectionToStartSeconds = correction,
                ServerMillisecondsToStartUpdateTimestamp = serverMillisecondsToStartUpdateTimestamp
            });
        }

        public double ServerTimeCorrection { get; private set; }

        private readonly IEventAggregator messenger;
        private readonly IServerDateTimeProvider serverDateTimeProvider;
        private readonly IMultiplayerEvent multiplayerEvent;
        private readonly DateTime eventStartUtc;
    }
}
