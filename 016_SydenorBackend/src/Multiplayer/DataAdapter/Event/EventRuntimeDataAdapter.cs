/*
 * Runtime-data adapter for timed events that gives each network rider update a local event clock.
 * That clock is the server-reported time since the event start minus the correction held by the
 * server-time processor.
 */
using System;
using MPCommon.Messages;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Utils.DateTimeHelper;
using Sydenor.Backend.Multiplayer.Metrics;
using Sydenor.Backend.Multiplayer.DataAdapter.Basic;

namespace Sydenor.Backend.Multiplayer.DataAdapter.Event
{
    public class EventRuntimeDataAdapter : BasicRuntimeDataAdapter
    {
        private readonly IServerDateTimeProvider dateTimeProvider;
        private readonly IMultiplayerServerTimeProcessor multiplayerServerTimeProcessor;
        private readonly DateTime startTimeUtc;

        /// <summary>
        /// Both collaborators are required and throw if null; startTimeUtc is the event start that
        /// event time is measured from.
        /// </summary>
        public EventRuntimeDataAdapter(IServerDateTimeProvider dateTimeProvider, IMultiplayerServerTimeProcessor multiplayerServerTimeProcessor, DateTime startTimeUtc, IRuntimeDataMetrics metrics)
            : base(metrics)
        {
            this.dateTimeProvider = dateTimeProvider ?? throw new ArgumentNullException(nameof(dateTimeProvider));
            this.multiplayerServerTimeProcessor = multiplayerServerTimeProcessor ?? throw new ArgumentNullException(nameof(multiplayerServerTimeProcessor));
            this.startTimeUtc = startTimeUtc;
        }

        /// <summary>
        /// The event time is recomputed on every rider update, not cached.
        /// </summary>
        protected override void NetRiderUpdateInternal(NetRider rider, RiderRuntimeData data)
        {
            var localTimeBasedOnStartEvent = GetEventTimeSinceStart();
            rider.UpdateWithNetworkEventData(data, localTimeBasedOnStartEvent);
        }

        /// <summary>
        /// If the provider reports 30 since the start and the correction is 0.5, riders are updated
        /// with 29.5.
        /// </summary>
        private double GetEventTimeSinceStart()
        {
            var serverTimeToStart = dateTimeProvider.GetServerTimeSince(startTimeUtc);
            var localTimeBasedOnStartEvent = serverTimeToStart - multiplayerServerTimeProcessor.ServerTimeCorrection;
            return localTimeBasedOnStartEvent;
        }
    }
}
