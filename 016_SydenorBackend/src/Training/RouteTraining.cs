/*
 * Concrete route training for a main RouteRider. It adds virtual, virtual-leader and segment
 * riders to the base collections and applies the multi-lap setting to riders as they join. It
 * records teleport usage from the main rider's distance-modified event and sets trainer resistance
 * from the terrain slope. The constructor subscribes AddTeleportUsage and DoDisposeManaged
 * unsubscribes it. UpdateRiders extends the base cycle with virtual, virtual-leader and segment
 * riders, in that order, and analytics adds route, reality and pace partner details.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Google.Protobuf.WellKnownTypes;
using MPCommon.Messages;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Activity.Model.DataContainer;
using Sydenor.Backend.Career;
using Sydenor.Backend.Device;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.Multiplayer;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Route.VirtualPartner;
using Sydenor.Backend.Training.Analytics;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Route;
using Sydenor.Backend.Training.Route.RouteSegments;
using PeldaRia.GeoMaths;
using PeldaRia.Maths;
using PeldaRia.Video;

namespace Sydenor.Backend.Training
{
	public class RouteTraining : BaseRouteTraining<RouteRider>, IMultiplayerTraining<RouteRider>
	{
		// constants
		private const double PauseTargetSlope = 0.005;

		// members
		private readonly Dictionary<int, VirtualRider> _virtualRiders = new();
		private readonly Dictionary<int, VirtualLeaderRider> _virtualLeaderRiders = new();
		private readonly Dictionary<int, SegmentRider> _segmentRiders = new();

		/// <summary>
		/// Starts at 1. SetMultiLap changes it, and the Add methods use it to configure riders that
		/// join later.
		/// </summary>
		public int LapCount { get; private set; }
		public List<ActivityTeleportUsageData> TeleportUsageData { get; private set; }
		public List<RouteSegmentResult> SegmentResults { get; private set; }
		public bool HasAnyModifications => MainRider.RealityLevelModified || MainRider.RouteDistanceModified;

		public bool DraftingEnabled { get; set; }
		public bool UnrestrictedTeleport { get; set; }
		/// <summary>
		/// With unrestricted teleport this is always false. Otherwise a modified route distance
		/// counts even when no usage entries were recorded.
		/// </summary>
		public bool HasAnyTeleportUsage => !UnrestrictedTeleport && (MainRider.RouteDistanceModified || TeleportUsageData?.Count > 0);

		public RouteTraining(RouteRider rider, Guid trainingSessionId, RouteDetail route, ActivityTrainingType trainingType)
			: base(route, rider, trainingSessionId, trainingType)
		{
			LapCount = 1;
			// Undone in DoDisposeManaged. Without that, the main rider would keep a reference to
			// this training.
			rider.RouteDistanceModifiedAction += AddTeleportUsage;
		}

		public int? CurrentCareerLevelIndex => CareerSession?.CurrentLevelIndex;

		public double RealityLevel
		{
			get => MainRider.RealityLevel;
			set => MainRider.RealityLevel = value;
		}
			
		public bool HasEverReducedRealityLevel => MainRider.HasEverReducedRealityLevel;
		
		public bool IsBanned { get; set; }

		/// <summary>
		/// Ignored for null data or unrestricted teleport. Otherwise it records the old and new
		/// distance with the training's total and moving time. The list stays null until the first
		/// recorded jump.
		/// </summary>
		private void AddTeleportUsage(RouteDistanceModifiedData data)
		{
			if (data == null)
			{
				return;
			}

			if (UnrestrictedTeleport)
			{
				return;
			}

			var usage = new ActivityTeleportUsageData
			{
				ElapsedTimeSecondsFromStart = TotalTime,
				MovingTimeSecondsFromStart  = MovingTime,
				BeforeJumpDistanceMeters    = data.OldDistance,
				AfterJumpDistanceMeters     = data.NewDistance,
			};

			TeleportUsageData ??= new List<ActivityTeleportUsageData>();
			TeleportUsageData.Add(usage);
		}
		
		protected override void DoDisposeManaged()
		{
			base.DoDisposeManaged();
			
			if (MainRider != null)
			{
				MainRider.RouteDistanceModifiedAction -= AddTeleportUsage;
			}
		}

		#region IMultiplayerTraining

		public TrainerType GetTrainerType()
		{
			return this.DeviceSet.ToTrainerType();
		}

		public virtual MpRideMode GetRideMode()
		{
			return MpRideMode.Ride;
		}

		#endregion

		public IReadOnlyDictionary<int, VirtualRider> VirtualRiders => _virtualRiders;
		public bool DistanceChanged { get; set; }
		public IReadOnlyDictionary<int, SegmentRider> SegmentRiders => _segmentRiders;

		/// <summary>
		/// Reconfigures only riders already registered. Riders added afterwards are configured in
		/// their own Add methods when LapCount is above 1.
		/// </summary>
		protected void SetMultiLap(int lapCount)
		{
			LapCount = lapCount;
			foreach (var rider in AllRiders)
			{
				rider.SetMultiLap(lapCount, RouteData.RouteOverview.LapDistanceMeters);
			}
		}

		public void AddVirtualRider(VirtualRider rider)
		{
			rider.Id = GenerateRiderId();
			// Multi-lap is set before AddRider, so the rider is registered already configured. For
			// a single lap the rider is left unchanged.
			if (LapCount > 1)
			{
				rider.SetMultiLap(LapCount, RouteData.RouteOverview.LapDistanceMeters);
			}

			_virtualRiders.Add(rider.Id, rider);
			AddRider(rider);
		}

		public void RemoveVirtualRider(int riderId)
		{
			_virtualRiders.Remove(riderId);
			RemoveRider(riderId);
		}

		public void AddVirtualLeaderRider(VirtualLeaderRider rider)
		{
			rider.Id = GenerateRiderId();
			if (LapCount > 1)
			{
				rider.SetMultiLap(LapCount, RouteData.RouteOverview.LapDistanceMeters);
			}

			// An indexer assignment, so a repeated id replaces the stored rider instead of
			// throwing as Add does in the other maps.
			_virtualLeaderRiders[rider.Id] = rider;
			AddRider(rider);
		}

		public void RemoveVirtualLeaderRider(int riderId)
		{
			_virtualLeaderRiders.Remove(riderId);
			RemoveRider(riderId);
		}

		public override void AddGhostRider(GhostRider rider)
		{
			if (LapCount > 1)
			{
				rider.SetMultiLap(LapCount, RouteData.RouteOverview.LapDistanceMeters);
			}

			base.AddGhostRider(rider);
		}

		public override void AddTestRider(TestRider rider)
		{
			if (LapCount > 1)
			{
				rider.SetMultiLap(LapCount, RouteData.RouteOverview.LapDistanceMeters);
			}

			base.AddTestRider(rider);
		}

		public override void AddNetRider(NetRider rider)
		{
			// Multi-lap is applied after the base add and runs even when the base call ignored a
			// duplicate FirebaseUid.
			base.AddNetRider(rider);
			if (LapCount > 1)
			{
				rider.SetMultiLap(LapCount, RouteData.RouteOverview.LapDistanceMeters);
			}
		}
		
		public void AddSegmentRider(SegmentRider rider)
		{
			// Null riders are ignored without generating an id.
			if (rider == null)
			{
				return;
			}

			rider.Id = GenerateRiderId();

			if (LapCount > 1)
			{
				rider.SetMultiLap(LapCount, RouteData.RouteOverview.LapDistanceMeters);
			}

			_segmentRiders.Add(rider.Id, rider);
			AddRider(rider);
		}

		public void UpdateSegmentResult(IReadOnlyList<RouteSegmentResult> completedSegments)
		{
			if (completedSegments == null)
			{
				return;
			}

			// A null list keeps the previous results. Otherwise the results are replaced by a
			// copy, so later changes to the caller's list do not affect them.
			SegmentResults = completedSegments.ToList();
		}

		public void RemoveSegmentRider(int riderId)
		{
			_segmentRiders.Remove(riderId);
			RemoveRider(riderId);
		}

		protected override void UpdateRiders(double trainingTime, double clockTime)
		{
			base.UpdateRiders(trainingTime, clockTime);

			// Rider updates must not add or remove riders here, because changing a dictionary
			// while enumerating its keys throws.
			foreach (var riderId in _virtualRiders.Keys)
			{
				_virtualRiders[riderId].Update(trainingTime, clockTime);
			}

			foreach (var riderId in _virtualLeaderRiders.Keys)
			{
				_virtualLeaderRiders[riderId].Update(trainingTime, clockTime);
			}

			foreach (var riderId in _segmentRiders.Keys)
			{
				var segment = _segmentRiders[riderId];
				// Each segment rider receives the training's TotalTime before its update.
				segment.TotalTime = TotalTime;
				segment.Update(trainingTime, clockTime);
			}
		}

		/// <summary>
		/// Only uphill slope is scaled by RealityLevel. Example: 0.06 at reality 0.5 gives 0.03,
		/// while -0.04 is returned unchanged.
		/// </summary>
		public double GetTerrainSlope()
		{
			var terrainSlope = Route.GetSlope(MainRider.RouteDistance);
			if (terrainSlope > 0)
			{
				// Terrain slope is valid only for positive value,
				// since the physics engine calculate the descending internally
				terrainSlope *= RealityLevel;
			}

			return terrainSlope;
		}

		protected override bool UpdateResistanceCycling(ResistanceController controller)
		{
			var terrainSlope = GetTerrainSlope();
			
			// Important: We must always call set target slope in order to avoid idle cadence after pause
			if (!IsRunning)
			{
				// While not running, resistance targets the fixed pause slope of 0.005, with
				// factor 0 and coefficient 1.
				return controller.SetTargetSlope(MainRider.PhysicalModel, PauseTargetSlope, 0, 1, true);
			}

			// When there is no drafting controller or ride reality, the factor defaults to 0 and
			// the coefficient to 1.
			var factorForResistanceControl = MainRider.DraftingController?.FactorForResistanceControl ?? 0;
			var forceReductionCoefficient = MainRider.RideReality?.ForceReductionCoefficient ?? 1;
			return controller.SetTargetSlope(MainRider.PhysicalModel, terrainSlope, factorForResistanceControl, forceReductionCoefficient, true);
		}

		public override MainTrainingActivityAnalyticsData GetAnalyticsData()
		{
			var data = base.GetAnalyticsData();
			data.RouteId = RouteId;
			// Counts only virtual riders of type AnotherPerson.
			data.VirtualRiderCount = VirtualRiders?.Count(vp => vp.Value.RiderType == VirtualRiderType.AnotherPerson) ?? 0;
			data.PacePartnerSettings = GetPacePartnerAnalyticsSettings();
			data.RealityLevel = RealityLevel;
			data.PersonalBestEnabled = VirtualRiders?.Values.Any(r => r.RiderType == VirtualRiderType.MyPersonalBest) ?? false;
			return data;
		}

		private AnalyticPacePartnerSettings GetPacePartnerAnalyticsSettings()
		{
			// Null partners are dropped, and a missing dictionary gives an empty list.
			var pacePartners = PacePartnerRiders?.Values.Where(pp => pp != null)
				.ToList() ?? new List<PacePartnerRider>();
			
			// Each fixed-pace partner with a finite TargetWkg adds its value, so NaN and infinity
			// are skipped. Each ride-together partner adds one "PPA" entry.
			return new AnalyticPacePartnerSettings
			{
				PaceRidersPower = pacePartners
					.Where(pp => !pp.IsRideTogether && float.IsFinite(pp.TargetWkg))
					.Select(pp => (decimal)pp.TargetWkg)
					.ToArray(),
				PaceRidersAdaptive = pacePartners
					.Where(pp => pp.IsRideTogether)
					.Select(_ => "PPA")
					.ToArray()
			};
		}
	}
}
