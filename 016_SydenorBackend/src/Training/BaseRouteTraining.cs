/*
 * Manages the non-main riders of a route training: ghost, pace partner, test, tutorial and
 * networked riders. Each add gives the rider an id from GenerateRiderId, stores it in its own
 * collection and registers it through AddRider; removes undo both steps. Each cycle, UpdateRiders
 * runs the base update, then networked riders, then ghost, pace partner, test and tutorial riders.
 * Networked riders are indexed by id and by FirebaseUid, and the two maps must change together.
 * Priority networked riders inside a distance window around the main rider also feed per-UID
 * fly-by statistics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Training.Analytics;
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.Backend.Training.Route;
using Sydenor.Backend.Training.Riders;
using PeldaRia.GeoMaths;
using PeldaRia.Logging;

namespace Sydenor.Backend.Training
{
	public abstract class BaseRouteTraining<TMainRider> : BaseTraining<TMainRider, IRouteRider>, IOrchestratedTraining
		where TMainRider : BaseRouteRider
	{
		// constants
		private const double FlyByMinDistanceOffsetInMeters = 50;
		/// <summary>
		/// Together with the 50 m constant above, this sets the fly-by window: 50 m behind to 200 m
		/// ahead of the main rider's route distance.
		/// </summary>
		private const double FlyByMaxDistanceOffsetInMeters = 200;
		/// <summary>
		/// Fly-by statistics are only updated when the time since the previous networked-rider pass
		/// is greater than 0 and less than this many seconds.
		/// </summary>
		private const double FlyByMaxAllowedDeltaTimeInSeconds = 1;

		// members
		private readonly Dictionary<int, GhostRider> _ghostRiders = new();
		private readonly Dictionary<int, PacePartnerRider> _pacePartnerRiders = new();
		private readonly Dictionary<int, TestRider> _testRiders = new();
		private readonly List<TutorialRider> _tutorialRiders = new();
		private readonly Dictionary<int, NetRider> _netRiders = new();
		/// <summary>
		/// Holds the same NetRider objects as _netRiders, keyed by FirebaseUid. AddNetRider uses it
		/// to reject duplicate UIDs, and RemoveNetRider keeps both maps in step.
		/// </summary>
		private readonly Dictionary<string, NetRider> _netRiderByFirebaseUid = new();
		/// <summary>
		/// Filled lazily by UpdateFlyByRider, one entry per FirebaseUid.
		/// </summary>
		private readonly Dictionary<string, FlyByRiderInfo> _flyByRiders = new();

		/// <summary>
		/// Rotating offset added to each networked rider's id so that speed refreshes are spread
		/// across cycles.
		/// </summary>
		private int _netCounter;
		/// <summary>
		/// Starting at double.MinValue makes the first pass's time delta enormous, so no fly-by
		/// update happens on that pass.
		/// </summary>
		private double _lastUpdateFlyByRidersTime = double.MinValue;

		public RouteDetail RouteData { get; }
		public int RouteId => RouteData.Id;
		/// <summary>
		/// Taken from the main rider, not from RouteData.
		/// </summary>
		public Trajectory Route => MainRider.Route;
		public IReadOnlyDictionary<int, GhostRider> GhostRiders => _ghostRiders;
		public IEnumerable<FlyByRiderInfo> FlyByRiders => _flyByRiders.Values;
		public IReadOnlyDictionary<int, PacePartnerRider> PacePartnerRiders => _pacePartnerRiders;

		IRouteRider IOrchestratedTraining.MainRider => MainRider;

		protected BaseRouteTraining(RouteDetail routeData, TMainRider rider, Guid trainingSessionId,
			ActivityTrainingType trainingType)
			: base(rider, trainingSessionId, trainingType)
		{
			RouteData = routeData;
		}

		/// <summary>
		/// Any id the rider already had is overwritten. Dictionary.Add throws if the generated id
		/// is already a key.
		/// </summary>
		public virtual void AddGhostRider(GhostRider rider)
		{
			rider.Id = GenerateRiderId();
			_ghostRiders.Add(rider.Id, rider);
			AddRider(rider);
		}

		public void AddTutorialRider(TutorialRider rider)
		{
			rider.Id = GenerateRiderId();
			_tutorialRiders.Add(rider);
			AddRider(rider);
		}

		public virtual void AddPacePartnerRider(PacePartnerRider rider)
		{
			rider.Id = GenerateRiderId();
			_pacePartnerRiders.Add(rider.Id, rider);
			AddRider(rider);
		}

		/// <summary>
		/// An unknown id leaves the dictionary unchanged, but RemoveRider is still called with it.
		/// </summary>
		public void RemoveGhostRider(int riderId)
		{
			_ghostRiders.Remove(riderId);
			RemoveRider(riderId);
		}

		public void RemovePacePartnerRider(int riderId)
		{
			_pacePartnerRiders.Remove(riderId);
			RemoveRider(riderId);
		}

		public virtual void AddTestRider(TestRider rider)
		{
			rider.Id = GenerateRiderId();
			_testRiders.Add(rider.Id, rider);
			AddRider(rider);
		}

		public void RemoveTestRider(int riderId)
		{
			_testRiders.Remove(riderId);
			RemoveRider(riderId);
		}

		protected NetRider GetNetRiderByFirebaseUid(string firebaseUid)
		{
			return _netRiderByFirebaseUid.GetValueOrDefault(firebaseUid);
		}

		/// <summary>
		/// A rider whose FirebaseUid is already present is ignored: it gets no id and is not
		/// registered.
		/// </summary>
		public virtual void AddNetRider(NetRider rider)
		{
			if (_netRiderByFirebaseUid.ContainsKey(rider.FirebaseUid))
			{
				return;
			}

			rider.Id = GenerateRiderId();
			_netRiders.Add(rider.Id, rider); 
			_netRiderByFirebaseUid.Add(rider.FirebaseUid, rider);
			AddRider(rider);
		}

		/// <summary>
		/// Both maps are cleaned, using the rider's current Id and FirebaseUid. A stale entry in
		/// the UID map would block re-adding that user.
		/// </summary>
		public void RemoveNetRider(NetRider rider)
		{
			_netRiders.Remove(rider.Id);
			_netRiderByFirebaseUid.Remove(rider.FirebaseUid);
			RemoveRider(rider.Id);
		}

		/// <summary>
		/// Unknown UIDs are ignored.
		/// </summary>
		public void RemoveNetRider(string firebaseUid)
		{
			var rider = GetNetRiderByFirebaseUid(firebaseUid);
			if (rider == null)
			{
				return;
			}

			RemoveNetRider(rider);
		}

		public void RemoveAllNetRiders()
		{
			// The UIDs are copied into a list first, because RemoveNetRider changes _netRiders and
			// enumerating its live values would throw.
			_netRiders.Values.Select(r => r.FirebaseUid).ToList().ForEach(RemoveNetRider);
		}

		protected override void UpdateRiders(double trainingTime, double clockTime)
		{
			base.UpdateRiders(trainingTime, clockTime);
			UpdateNetRiders(trainingTime, clockTime);

			foreach (var ghostRider in _ghostRiders.Values)
			{
				// Ghost riders receive the main rider's finish state before their own Update in
				// each cycle.
				ghostRider.IsMainRiderAtFinishLine = MainRider.IsAtFinish;
				ghostRider.Update(trainingTime, clockTime);
			}
			
			foreach (var pacePartnerRider in _pacePartnerRiders.Values)
			{
				pacePartnerRider.Update(trainingTime, clockTime);
			}

			foreach (var testRider in _testRiders.Values)
			{
				testRider.Update(trainingTime, clockTime);
			}

			foreach (var tutorialRider in _tutorialRiders)
			{
				tutorialRider.Update(trainingTime, clockTime);
			}
		}

		/// <summary>
		/// Example: with the main rider at 3000 m the fly-by window is 2950 to 3200 m. A normal
		/// rider refreshes speed when _netCounter + Id is divisible by 20, and a priority rider
		/// when it is divisible by 10. So rider 7 refreshes at counters 13, 33, 53 when normal, or
		/// at 3, 13, 23 when priority.
		/// </summary>
		private void UpdateNetRiders(double trainingTime, double clockTime)
		{
			var mainRiderRouteDistance = MainRider.RouteDistance;
			var minFlyByDistance = mainRiderRouteDistance - FlyByMinDistanceOffsetInMeters;
			var maxFlyByDistance = mainRiderRouteDistance + FlyByMaxDistanceOffsetInMeters;
			// Elapsed training time since the previous pass. It is shared by all riders in this
			// pass.
			var updateTime = trainingTime - _lastUpdateFlyByRidersTime;

			var updateSpeedPerCycleNumber = 20;
			var updateSpeedPerCycleNumberForPriority = 10;
			
			foreach (var netRider in _netRiders.Values)
			{
				var uid = _netCounter + netRider.Id;
				netRider.ShouldUpdateSpeed = netRider.IsPriorityRider
					? uid % updateSpeedPerCycleNumberForPriority == 0
					: uid % updateSpeedPerCycleNumber == 0;

				netRider.Update(trainingTime, clockTime);

				if (netRider.IsPriorityRider)
				{
					UpdateFlyByRider(netRider, updateTime, minFlyByDistance, maxFlyByDistance);
				}
			}

			// Recorded after the loop, even when there are no networked riders, so the next delta
			// always measures from this pass.
			_lastUpdateFlyByRidersTime = trainingTime;
			_netCounter++;
			// The wrap keeps the counter bounded. Since 1073741823 is not a multiple of 10 or 20,
			// each rider's refresh phase shifts once at the wrap.
			if (_netCounter == 1073741823)
			{
				_netCounter = 0;
			}
		}

		/// <summary>
		/// Returns early when the delta is not in (0, 1) seconds or the rider lies outside
		/// [minFlyByDistance, maxFlyByDistance]; both bounds are inclusive. The first qualifying
		/// pass creates the entry, and every qualifying pass feeds it the delta and the rider's
		/// career level.
		/// </summary>
		protected virtual void UpdateFlyByRider(NetRider netRider, double updateTime, double minFlyByDistance, double maxFlyByDistance)
		{
			if (updateTime >= FlyByMaxAllowedDeltaTimeInSeconds || updateTime <= 0.0 || netRider.RouteDistance < minFlyByDistance || netRider.RouteDistance > maxFlyByDistance)
			{
				return;
			}

			if (!_flyByRiders.TryGetValue(netRider.FirebaseUid, out var flyBy))
			{
				flyBy = new FlyByRiderInfo(netRider);
				_flyByRiders[netRider.FirebaseUid] = flyBy;
			}

			flyBy.Update(updateTime, netRider.CareerLevelIndex);
		}

		/// <summary>
		/// A missing route, main rider or ghost map yields 0 for that field rather than an
		/// exception.
		/// </summary>
		public virtual MainTrainingActivityAnalyticsData GetAnalyticsData()
		{
			return new MainTrainingActivityAnalyticsData
			{
				AnalyticActivityId = TrainingSessionId,
				UserRider = MainRider,
				Time = Time,
				TotalPauseTime = TotalPauseTime,
				RouteLength = Route?.Length ?? 0,
				Distance = MainRider?.GetCurrentValue(SydenorAttribute.Distance) ?? 0,
				GhostRiderCount = GhostRiders?.Count ?? 0,
				TrainingType = AnalyticTrainingType
			};
		}	
	}
}
