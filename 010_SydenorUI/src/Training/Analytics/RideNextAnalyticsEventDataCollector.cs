/*
 * Collects the parameters of the ride_next_interaction event with chained setters that write named
 * parameters into the inherited DataCollector. Init stamps the event version and writes a default
 * for each optional parameter. As a result, an event carries route, workout, type, mode and
 * confirmed entries even when the caller sets only the action.
 */
using JetBrains.Annotations;
using Sydenor.Backend.Training.Analytics;
using Sydenor.UI.Sys.RemoteAnalytics;
using PeldaRia.Analytics;
using PeldaRia.Analytics.Common;
using PeldaRia.Analytics.Model;

namespace Sydenor.UI.Training.Analytics
{
    [UsedImplicitly]
    public class RideNextAnalyticsEventDataCollector : BaseGenericAnalyticsEventDataCollector
    {
        public override string EventName => "ride_next_interaction";

        private const string RideNextEventVersion = "2-0-1";

        /// <summary>
        /// base.Init runs first, then the version and defaults are written. The defaults are null
        /// ids, a null type (stored as "unknown" by WithType), a null mode and confirmed false.
        /// </summary>
        public override void Init(IAnalyticEventDataCollector eventDataCollector)
        {
            base.Init(eventDataCollector);
            eventDataCollector.WithVersion(RideNextEventVersion);

            WithRouteId(null);
            WithWorkoutId(null);
            WithType(null);
            WithMode(null);
            WithConfirmed(false);
        }

        public RideNextAnalyticsEventDataCollector WithAction(RideNextAnalyticsActionType actionType)
        {
            DataCollector.WithParameterValue("action_type", actionType.ToAnalyticValue());
            return this;
        }

        public RideNextAnalyticsEventDataCollector WithType(RideNextType? rideNext)
        {
            // A null type is recorded as "unknown", whereas WithMode records a null mode as null.
            DataCollector.WithParameterValue("ride_next_type", rideNext?.ToAnalyticValue() ?? "unknown");
            return this;
        }
        
        public RideNextAnalyticsEventDataCollector WithMode(RideNextMode? mode)
        {
            DataCollector.WithParameterValue("ride_next_mode", mode?.ToAnalyticValue());
            return this;
        }

        /// <summary>
        /// Calling it with no argument marks the interaction confirmed, overriding the false that
        /// Init writes.
        /// </summary>
        public RideNextAnalyticsEventDataCollector WithConfirmed(bool confirmed = true)
        {
            DataCollector.WithParameterValue("confirmed", confirmed);
            return this;
        }

        public RideNextAnalyticsEventDataCollector WithRouteId(int? routeId)
        {
            DataCollector.WithParameterValue("route_id", routeId);
            return this;
        }
        
        public RideNextAnalyticsEventDataCollector WithWorkoutId(int? workoutId)
        {
            DataCollector.WithParameterValue("workout_id", workoutId);
            return this;
        }
    }
}
