/*
 * Simulates a rider from preset power, speed and cadence values instead of sensor input, and moves
 * it along the route with the physical model. Each update scales uphill slope, computes speed,
 * applies braking, then advances and clamps RouteDistance and raises FinishLineCrossed on the
 * crossing step. It answers only a few attributes itself, and the rest come back as NaN.
 */
using System;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Route;
using Sydenor.Backend.Training.Riders.Settings;
using PeldaRia.GeoMaths;
using UnityEngine;

namespace Sydenor.Backend.Training.Riders
{
	public class GhostRider : SydenorRider, IRouteRider
	{
		public int Id
		{
			get => riderId;
			set => riderId = value;
		}

		public Trajectory Route { get; private set; }

		public double RouteDistance { get; set; }

		public double Power { get; set; }
		public double Speed { get; set; }
		public double Cadence { get; set; }
		
		public double DefaultCadence { get;  }

		public double RealityLevel { get; set; } = 1;
		public double ForceReductionCoefficient { get; set; } = 1;

		public bool IsTutorialDraftingRider { get; set; }

		public bool IsMainRiderAtFinishLine { get; set; }

		private int lapCount;
		private double lapLength;

		public double LapDistance
		{
			get
			{
				if (lapCount > 1)
				{
					return MultiLapRouteUtils.GetLapDistance(RouteDistance, lapLength);
				}

				return RouteDistance;
			}
		}

		public bool IsAtFinish => RouteDistance >= Route.Length;

		public double FinishTime { get; private set; }

		public event Action<IRouteRider> FinishLineCrossed = _ => { };

		public override string NameShort => Username;

		public override string NameLong => Username;

		public double DraftingParameter { get; set; }

		public bool HiddenInRiderListViews { get; set; }

		public GhostRider(GhostRiderSettings settings) : base(settings)
		{
			Username = settings.UserName;
			// The id is built from the username, so two ghosts with the same name share it.
			FirebaseUid = "ghost-" + settings.UserName + "-firebaseUid";

			Gender = settings.Gender;

			Ftp = settings.Ftp;

			AvatarUrl = settings.AvatarUrl;
			Cadence = settings.DefaultCadence;
			DefaultCadence = settings.DefaultCadence;

			SetUserColor(settings.UserColor);

			Route = settings.Route;
			RouteMaxSpeed = settings.RouteMaxSpeed;
			// MaxValue stands for not finished until the crossing step sets a real time.
			FinishTime = double.MaxValue;
			lapCount = 1;
			lapLength = settings.Route.Length;

			AvatarSetup = settings.AvatarSetup;
		}

		public void Stop()
		{
			Power = 0;
			Speed = 0;
			Cadence = 0;
		}

		public void BackToStart()
		{
			RouteDistance = 0;
			Speed = 0;
			FinishTime = double.MaxValue;
		}

		public void SetMultiLap(int lapCount, double lapLength)
		{
			this.lapCount = lapCount;
			this.lapLength = lapLength;
		}

		public void SetUserColor(Color userColor)
		{
			UserColor = userColor;
		}

		public override double GetCurrentValue(SydenorAttribute attribute)
		{
			switch (attribute)
			{
				case SydenorAttribute.Latitude:
					return Route?.GetLatLon(RouteDistance).x ?? double.NaN;

				case SydenorAttribute.Longitude:
					return Route?.GetLatLon(RouteDistance).y ?? double.NaN;

				case SydenorAttribute.Distance:
					// Distance reports the position on the route, so it stops growing at the
					// finish.
					return RouteDistance;

				case SydenorAttribute.Power:
					return Power;

				case SydenorAttribute.Speed:
					return Speed;

				case SydenorAttribute.Cadence:
					return Cadence;

				default:
					// Attributes not handled above, such as altitude, report NaN.
					return double.NaN;
			}
		}

		protected override void UpdateCurrentValues(double deltaTime, double deltaTrainingTime)
		{
			// If the first-in-group does not have negative delta training time it's possible
			// that he might get stuck on finish line forever, because nobody will pass that time.
			// In this case we treat him like physical rider. He will sync back when finished.
			var effectiveDeltaTime = IsMainRiderAtFinishLine && !IsAtFinish && deltaTrainingTime == 0 ?
				deltaTime : deltaTrainingTime;
			// Update values on last delta training time
			if (!ShouldUpdateCurrentValues(effectiveDeltaTime))
			{
				return;
			}

			var power = GetCurrentValue(SydenorAttribute.Power);
			if (double.IsNaN(power))
			{
				// A missing power value is treated as 0 W so the physical model gets a number.
				power = 0;
			}

			var slope = Route.GetSlope(RouteDistance);
			if (slope > 0)
			{
				// Only uphill slope is scaled; e.g. 0.06 with RealityLevel 0.5 becomes 0.03, while
				// a downhill slope stays as it is.
				slope *= RealityLevel;
			}

			var newSpeed = PhysicalModel.CalculateSpeed(Speed, power, slope, DraftingParameter, effectiveDeltaTime, ForceReductionCoefficient);
			// Braking is looked up by LapDistance, so on multi-lap routes the speed limits repeat
			// each lap.
			Speed = TryApplyBraking(newSpeed, LapDistance);

			// At the finish line...
			var finishDistance = Route.Length;

			var oldDistance = RouteDistance;
			var deltaPos = Speed * effectiveDeltaTime;
			RouteDistance += deltaPos;
			// Position is capped at the route length, and the finish fires only on the step that
			// moves from below it to it.
			RouteDistance = Math.Min(RouteDistance, finishDistance);

			if (oldDistance < finishDistance
				&& RouteDistance >= finishDistance)
			{
				FinishTime = TrainingTime + StartTimeOffset;
				FinishLineCrossed(this);
			}
		}

		public override bool SupportAttribute(SydenorAttribute attribute)
		{
			// Latitude and Longitude are answered by GetCurrentValue but are not listed here.
			return attribute == SydenorAttribute.Distance
				|| attribute == SydenorAttribute.Power
				|| attribute == SydenorAttribute.Speed
				|| attribute == SydenorAttribute.Cadence;
		}

		public UserAvatarSetup AvatarSetup { get; }
		public bool IsPriorityRider { get; set; }

		protected static bool ShouldUpdateCurrentValues(double deltaTrainingTime)
		{
			// Both bounds are open, so 0 and 1 both return false.
			return deltaTrainingTime > 0 && deltaTrainingTime < 1;
		}
	}
}
