/*
 * Race-mode event training built from an EventRaceDetail, which supplies the scheduled start time
 * and lap count. It adds the event id to analytics and logs each start attempt.
 */
using System;
using MPCommon.Messages;
using NLog;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Training.Analytics;
using Sydenor.Backend.Training.Riders;
using PeldaRia.Logging;

namespace Sydenor.Backend.Training
{
	public class RaceTraining : EventTraining
	{
		// constants
		private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// eventData is read for the start time and laps in the base call, before the body runs, so
        /// a null value throws at this point.
        /// </summary>
        public RaceTraining(RouteRider rider, Guid trainingSessionId, RouteDetail route, EventRaceDetail eventData)
	        : base(rider, trainingSessionId, route, eventData.StartTimeUtc, eventData.Laps, ActivityTrainingType.Race)
        {
	        OnlineRace = eventData;
        }

        public EventRaceDetail OnlineRace { get; }
        
        public override MainTrainingActivityAnalyticsData GetAnalyticsData()
        {
	        var data = base.GetAnalyticsData();
	        data.EventId = OnlineRace?.Id;
	        return data;
        }
        
        public override bool Start()
        {
	        var started = base.Start();
	        // Logged whether or not the start succeeded. After a failed attempt, StartTimeUtc
	        // still holds the scheduled time and the offset keeps its earlier value.
	        Log.Info("User try to start race [EventId: {EventId}, localStartUtc: {LocalStartUtc}, with GunTimeOffset: {GunTimeOffset}]",
		        OnlineRace?.Id, StartTimeUtc, StartTimeOffset);
	        return started;
        }

        public override MpRideMode GetRideMode()
        {
	        return MpRideMode.Race;
        }
    }
}
