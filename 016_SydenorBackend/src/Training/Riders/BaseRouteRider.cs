/*
 * Moves a route-following rider along a Trajectory and reports the samples that depend on its
 * route position. The struct bundles three resisting forces with their sum. The rider keeps two
 * distances: Distance grows without limit, while RouteDistance is clamped to the route length, and
 * the finish event fires on the step that reaches that length. Lap settings only change how
 * LapDistance is reported. Braking and drafting controllers are injected after construction
 * through setter methods, and until SetBrakingController is called no estimator runs. Subclasses
 * call UpdateDistanceAndClimb once per step after setting Speed.
 */
using System;
using System.Runtime.CompilerServices;
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.Achievement;
using Sydenor.Backend.AR.Avatar;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Logging;
using Sydenor.Backend.Multiplayer;
using Sydenor.Backend.Route;
using Sydenor.Backend.Training.Physics;
using Sydenor.Backend.Training.Riders.Settings;
using PeldaRia.GeoMaths;
using PeldaRia.Logging;

namespace Sydenor.Backend.Training.Riders
{
	public readonly struct OpposingForce
	{
		public OpposingForce(double gravity, double drag, double rr)
		{
			Gravity = gravity;
			Drag = drag;
			RollingResistance = rr;
			// Total is summed once here, so it always matches the three parts given to the
			// constructor; e.g. 12 + 8 + 4 gives 24.
			Total = gravity + drag + rr;
		}

		public double Total { get; }
		public double Gravity { get; }
		public double Drag { get; }
		public double RollingResistance { get; }
	}

	public abstract class BaseRouteRider : RealRider, IRouteRider, IMultiplayerRider
	{
		private int lapCount;
		private double lapLength;

		private static readonly ILogger Log = SydenorLogger.GetLogger();

		public event Action<IRouteRider> FinishLineCrossed = _ => { };

		public double ReconnectedToEventTimeSeconds { get; set; } = double.NaN;
		public double ReconnectedToEventPowerWatts { get; set; } = double.NaN;

		protected BaseRouteRider(BaseRouteRiderSettings settings) : base(settings)
		{
			Route = settings.Route;
			AvatarUrl = settings.UserData.ProfileImageUrl;
			// One lap until SetMultiLap says otherwise, and the lap is as long as the whole route,
			// so LapDistance equals RouteDistance.
			lapCount = 1;
			lapLength = settings.Route.Length;

			// double.MaxValue marks a rider that has not finished and is larger than any real
			// finish time.
			FinishTime = double.MaxValue;

			var service = Caliburn.Micro.IoC.Get<IAssetInstanceManager>();
			// The forced preset is applied first because the frame and wheelset ids below are read
			// from the resulting setup, not from the settings.
			AvatarSetup = service.ApplyForcedPreset(settings.AvatarSetup, settings.ForceMalePresetId, settings.ForceFemalePresetId);
			SelectedFrameId = AvatarSetup.GetFrameId();
			SelectedWheelsId = AvatarSetup.GetWheelsetId();
		}

		public Trajectory Route { get; }

		public BrakingEstimator BrakingEstimator { get; set; }

		public DraftingController DraftingController { get; private set; }

		/// <summary>
		/// Distance on the trajectory
		/// </summary>
		public virtual double RouteDistance { get; set; }

		/// <summary>
		/// Distance on the trajectory scaled to the main-rider's lap
		/// </summary>
		public double LapDistance =>
			lapCount > 1 ? MultiLapRouteUtils.GetLapDistance(RouteDistance, lapLength) : RouteDistance;

		public bool IsAtFinish => RouteDistance >= Route.Length;
		public bool ReconnectedToEvent { get; set; }

		public double FinishTime { get; private set; }

		public virtual float Slope => (float)Route.GetSlope(RouteDistance);

		public float CurrentDraftingFactor => DraftingController?.Factor ?? 0;

		public BrakingEstimator.BrakingEvent BrakingEvent { get; protected set; }

		public double BrakingEventTime { get; protected set; }

		public double Climb { get; private set; }

		public bool HiddenInRiderListViews { get; set; }

		public virtual void BackToStart()
		{
			RouteDistance = 0;
			Speed = 0;
			// Resetting FinishTime and moving RouteDistance back below Route.Length lets
			// FinishLineCrossed fire again on the next crossing.
			FinishTime = double.MaxValue;
		}

		/// <inheritdoc cref="IRouteRider"/>
		public void SetMultiLap(int lapCount, double lapLength)
		{
			this.lapCount = lapCount;
			this.lapLength = lapLength;
		}

		/// <inheritdoc cref="IRouteRider"/>
		public void SetDraftingController(DraftingController draftingControllerToSet)
		{
			DraftingController = draftingControllerToSet;
		}

		/// <inheritdoc cref="IRouteRider"/>
		public void SetBrakingController(BrakingController brakingControllerToSet)
		{
			// The same controller serves as the route speed limit and feeds a new estimator, so
			// any earlier estimation state is dropped.
			RouteMaxSpeed = brakingControllerToSet;
			BrakingEstimator = new BrakingEstimator(brakingControllerToSet);
		}

		public UserAvatarSetup AvatarSetup { get; }

		public bool IsPriorityRider { get; set; }

		#region SydenorRider

		protected override void InitializeSamplesBuffers()
		{
			AddAttributeBuffer(SydenorAttribute.Power);
			AddAttributeBuffer(SydenorAttribute.Speed);
			AddAttributeBuffer(SydenorAttribute.Distance);
			AddAttributeBuffer(SydenorAttribute.Latitude);
			AddAttributeBuffer(SydenorAttribute.Longitude);
			AddAttributeBuffer(SydenorAttribute.Altitude);
			AddAttributeBuffer(SydenorAttribute.DraftingFactor);
		}

		public override double GetCurrentValue(SydenorAttribute attribute)
		{
			switch (attribute)
			{
				case SydenorAttribute.Latitude:
					// Without a route, position and altitude report NaN instead of throwing.
					return Route?.GetLatLon(RouteDistance).x ?? double.NaN;

				case SydenorAttribute.Longitude:
					return Route?.GetLatLon(RouteDistance).y ?? double.NaN;

				case SydenorAttribute.Altitude:
					return Route?.GetElevation(RouteDistance) ?? double.NaN;

				case SydenorAttribute.DraftingFactor:
					return CurrentDraftingFactor;

				default:
					return base.GetCurrentValue(attribute);
			}
		}

		protected override double TryApplyBraking(double speed, double distanceAt, double? maxSpeed = null)
		{
			// The estimator sees the speed after base braking has been applied; without an
			// estimator, BrakingEvent and BrakingEventTime keep their last values.
			speed = base.TryApplyBraking(speed, distanceAt, maxSpeed);
			if (BrakingEstimator == null)
			{
				return speed;
			}

			BrakingEstimator.UpdateEstimation(speed, distanceAt, IsBraking);
			BrakingEvent = BrakingEstimator.CurrentEvent;
			BrakingEventTime = BrakingEstimator.FilteredEventTime;
			return speed;
		}

		protected void UpdateDistanceAndClimb(double deltaTrainingTime)
		{
			// NaN or Infinity speed should not occur but let's make sure as second check is redundant.
			if (!double.IsFinite(Speed))
			{
				RejectNonFiniteSpeed();
			}

			var oldDistance = RouteDistance;
			var deltaDistance = Speed * deltaTrainingTime;
			// Distance is the uncapped total ridden; e.g. with length 1000, RouteDistance 995,
			// Speed 10 and a 1 s step, Distance grows by 10, RouteDistance becomes 1000, climb is
			// taken over 995 to 1000 and the finish fires.
			Distance += deltaDistance;
			RouteDistance = Math.Min(RouteDistance + deltaDistance, Route.Length);

			// Climb is measured between the clamped distances, so nothing is added past the
			// finish.
			var deltaClimb = CalculateDeltaClimb(oldDistance, RouteDistance);
			Climb += deltaClimb;

			// Check finish time
			if (oldDistance < Route.Length
				&& RouteDistance >= Route.Length)
			{
				// The check needs oldDistance below the length, so once the rider has finished,
				// later steps never raise the event again.
				FinishTime = TrainingTime + StartTimeOffset;
				FinishLineCrossed(this);
			}
		}

		private void RejectNonFiniteSpeed()
		{
			// Logging is limited to once per app run for each rider instance, keyed by its
			// identity hash, so a repeating bad value logs only one warning.
			Log.OncePerApp(nameof(RejectNonFiniteSpeed), RuntimeHelpers.GetHashCode(this))
				?.Warn("Rider speed is not finite, treating it as zero speed [Speed: {Speed}, RouteDistance: {RouteDistance}, Power: {Power}, Slope: {Slope}, DraftingFactor: {DraftingFactor}, MaxSpeed: {MaxSpeed}, TotalWeight: {TotalWeight}]",
					Speed,
					RouteDistance,
					GetCurrentValue(SydenorAttribute.Power),
					Slope,
					CurrentDraftingFactor,
					RouteMaxSpeed?.GetMaxSpeedAtDistance(LapDistance),
					PhysicalModel.TotalWeight);
			// Zero speed makes this step's distance change zero.
			Speed = 0;
		}

		protected virtual double CalculateDeltaClimb(double oldDistance, double newDistance)
		{
			return Route.GetClimbBetween(oldDistance, newDistance);
		}

		protected override void UpdateAchievements()
		{
			base.UpdateAchievements();
			// The total Distance, not RouteDistance, is reported as the achievement sample.
			CareerSession.UpdateAchievements(CareerAchievementSampleAttribute.Distance,
				new System.Collections.Generic.Dictionary<string, double> { { "sample", Distance } });
		}

		#endregion
	}
}
