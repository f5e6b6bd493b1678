/*
 * Main-rider adapter for events that, before the usual distance handling, only ever moves the main
 * rider's route distance forward. On an increase it flags the rider as reconnected to the event.
 * It also records, once, the time and power of the first replayed sample that counts as a genuine
 * reconnect point.
 */
using MPCommon.Messages;
using Sydenor.Backend.Multiplayer.DataAdapter.Basic;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.Detail;

namespace Sydenor.Backend.Multiplayer.DataAdapter.Event
{
    public abstract class EventMainRiderDataAdapter : RideMainRiderDataAdapter
    {
        /// <summary>
        /// A sample counts as replayed only if it is at least this many seconds older than the
        /// current event time.
        /// </summary>
        private const double ReplayedSampleMinAgeSeconds = 5.0;
        
        protected readonly IMultiplayerEvent<IMultiplayerRider> eventTraining;
        
        protected EventMainRiderDataAdapter(IMultiplayerEvent<IMultiplayerRider> eventTraining) : base(eventTraining)
        {
            this.eventTraining = eventTraining;
        }

        /// <summary>
        /// Smaller distances leave the rider untouched, but the base update runs in every case.
        /// </summary>
        public override void UpdateDistance(RiderRuntimeData data)
        {
            if (data.Distance > (float)eventTraining.MainRider.RouteDistance)
            {
                eventTraining.MainRider.RouteDistance = data.Distance;
                eventTraining.MainRider.ReconnectedToEvent = true;

                // Sample time comes in milliseconds. A Time of 120000 gives 120 s, which qualifies
                // at an EventTime of 130 (120 < 125) but not at 123, unless the event is still
                // prepared.
                double replayedSampleTimeSeconds = data.Time * 0.001;
                // The NaN check keeps only the first qualifying sample; later samples cannot
                // overwrite the captured time and power.
                if (data.Time > 0 && (eventTraining.IsPrepared || replayedSampleTimeSeconds < eventTraining.EventTime - ReplayedSampleMinAgeSeconds) && double.IsNaN(eventTraining.MainRider.ReconnectedToEventTimeSeconds))
                {
                    eventTraining.MainRider.ReconnectedToEventTimeSeconds = replayedSampleTimeSeconds;
                    eventTraining.MainRider.ReconnectedToEventPowerWatts = data.Power;
                }
            }
            base.UpdateDistance(data);
        }
    }
}
