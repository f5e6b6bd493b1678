/*
 * Adds a scheduled start to route training. The constructor stores the UTC start time and, when it
 * is positive, the lap count. Start refuses to run until server time sync has happened. After a
 * successful start it records how far the actual server start time lies from the scheduled one as
 * StartTimeOffset and pushes that value to every rider. Riders added later get it through
 * AddRider. EventTime turns training time into time since the scheduled start, and fly-by tracking
 * is suppressed near the start of the route.
 */
using System;
using MPCommon.Messages;
using NLog;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.Multiplayer;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Training.Analytics;
using Sydenor.Backend.Training.Riders;
using PeldaRia.Logging;

namespace Sydenor.Backend.Training
{
	public abstract class EventTraining : RouteTraining, IMultiplayerEvent<RouteRider>
	{
		// constants
		private static readonly ILogger Log = SydenorLogger.GetLogger();
		private const double MinimalFlyByDistanceCheckInMeters = 1000;

		protected EventTraining(RouteRider rider, Guid trainingSessionId, RouteDetail route, DateTime startTimeUtc, int lapCount, ActivityTrainingType activityType) 
			: base(rider, trainingSessionId, route, activityType)
		{
			StartTimeUtc = startTimeUtc;

			// A lap count of 0 or less keeps the single lap set by RouteTraining.
			if (lapCount > 0)
			{
				SetMultiLap(lapCount);
			}
		}

		public abstract override MpRideMode GetRideMode();

		protected double StartTimeOffset { get; set; }
		/// <summary>
		/// Returns 0 while prepared, otherwise StartTimeOffset - LocalTimeCorrection + Time,
		/// clamped at 0. Example: an offset of 12 s, a correction of 2 s and Time of 5 s give 15 s.
		/// </summary>
		public double EventTime
		{
			get
			{
				if(IsPrepared)
				{
					return 0;
				}

				return Math.Max(0, StartTimeOffset - LocalTimeCorrection + Time);
			}
		}
		public double LocalTimeCorrection { get; set; }

		public override bool Start()
		{
			var localStartTime = StartTimeUtc;
			// DateTime.MinValue means no sync has completed yet. The call starts one and returns
			// false, so the caller must retry Start later.
			if (serverTimeSync.SynchronizationDateTimeUtc == DateTime.MinValue) 
			{
				Log.Once(this)?.Error("Cannot start training without NTP sync, trying to synchronize");
				serverTimeSync.StartServerTimeSynchronization(false, ct: default);
				return false;
			}

			var started = base.Start();
			if (started)
			{
				// Example: scheduled at T and started at server time T + 30 s, the offset is 30.
				// The scheduled value is kept only in localStartTime.
				StartTimeUtc = serverTimeSync.ServerTimeUtc;
				StartTimeOffset = (StartTimeUtc - localStartTime).TotalSeconds;
				foreach (var rider in AllRiders)
				{
					rider.StartTimeOffset = StartTimeOffset;
				}
			}

			return started;
		}

		protected override void AddRider(IRouteRider rider)
		{
			base.AddRider(rider);
			// Riders added before Start receive the current offset, which Start later overwrites
			// for every rider.
			rider.StartTimeOffset = StartTimeOffset;
		}

		public override MainTrainingActivityAnalyticsData GetAnalyticsData()
		{
			var data = base.GetAnalyticsData();
			data.DelayedStart = StartTimeOffset;
			return data;
		}

		/// <summary>
		/// Fly-by tracking only runs once the window's lower edge is at least 1000 m, meaning the
		/// main rider is at 1050 m or beyond. Example: at 900 m the window starts at 850 m, so
		/// nothing is tracked.
		/// </summary>
		protected override void UpdateFlyByRider(NetRider netRider, double updateTime, double minFlyByDistance,
			double maxFlyByDistance)
		{
			if (minFlyByDistance < MinimalFlyByDistanceCheckInMeters)
			{
				return;
			}
			
			base.UpdateFlyByRider(netRider, updateTime, minFlyByDistance, maxFlyByDistance);
		}
	}
}
