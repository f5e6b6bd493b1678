/*
 * Drives a tutorial rider from an externally set Power value. Each update turns power and route
 * slope into speed through the physical model, using the drafting factor and force reduction
 * coefficient last copied from a main rider. It then brakes by position, advances RouteDistance
 * capped at the route length, and records FinishTime on the step that reaches the end. Cadence
 * mirrors power, 0 with no power and the default cadence otherwise. Laps are ignored: SetMultiLap
 * does nothing and LapDistance equals RouteDistance.
 */
using System;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.VirtualPartner;
using Sydenor.Backend.Training.Riders.Settings;
using Sydenor.Backend.User;
using PeldaRia.GeoMaths;

namespace Sydenor.Backend.Training.Riders
{
    public class TutorialRider : SydenorRider, IRouteRider
    {
        public TutorialRider(TutorialRiderSettings settings) : base(settings)
        {
            Username = settings.UserName;
            Gender = settings.Gender;
            Ftp = settings.Ftp;
            // cadence is the live value changed on each update; defaultCadence keeps the
            // configured value it is restored to.
            cadence = settings.DefaultCadence;
            Route = settings.Route;
            RouteMaxSpeed = settings.RouteMaxSpeed;
            AvatarSetup = settings.AvatarSetup;

            defaultCadence = settings.DefaultCadence;

            AvatarUrl = settings.AvatarUrl;
        }

        public int Id
        {
            get => riderId;
            set => riderId = value;
        }

        public override string NameShort => Username;
        public override string NameLong => Username;
        public bool IsAtFinish {get { return RouteDistance >= Route.Length; } }
        public bool HiddenInRiderListViews { get; set; }
        

        #region IRouteRider

        public Trajectory Route { get; }
        public Double LapDistance => RouteDistance;
        public Double Speed { get; set; }
        public Double RouteDistance { get; set; }
        public Double FinishTime { get; private set; }

        #endregion
        
        public UserAvatarSetup AvatarSetup { get; }

        #region 

        public Double Power { get; set; }
        #endregion
        
        public Boolean IsPriorityRider { get; set; } = true;

        public Boolean IsTutorialDraftingRider { get; set; }

        #region Retake

        /// <summary>
        /// Intentionally empty: this rider always treats the route as a single lap.
        /// </summary>
        public void SetMultiLap(int lapCount, Double lapLength)
        {
        }
        
        public void CopyMainRiderValues(RouteRider mainRider)
        {
            // Copies the main rider's current drafting factor and force reduction. When it has no
            // drafting controller or ride reality, the values fall back to 0 and 1. They stay
            // fixed until this is called again.
            draftingFactor = mainRider.DraftingController?.Factor ?? 0;
            forceReductionCoefficient = mainRider.RideReality?.ForceReductionCoefficient ?? 1;
        }
        
        private Double forceReductionCoefficient = 1;

        public void BackToStart()
        {
            // Distance, speed and finish state reset; power, cadence and copied coefficients are
            // kept.
            RouteDistance = 0;
            Speed = 0;
            FinishTime = double.MaxValue;
        }
        

        #endregion

        #region IRider
        public override bool SupportAttribute(SydenorAttribute attribute)
        {
            return attribute == SydenorAttribute.Distance || attribute == SydenorAttribute.Power ||
                   attribute == SydenorAttribute.Speed || attribute == SydenorAttribute.Cadence;
        }
        
        public override double GetCurrentValue(SydenorAttribute attribute) {
            // Reads live properties rather than samples; any other attribute gives NaN.
            return attribute switch {
                SydenorAttribute.Distance => RouteDistance,
                SydenorAttribute.Power => Power,
                SydenorAttribute.Speed => Speed,
                SydenorAttribute.Cadence => cadence,
                _ => double.NaN
            };
        }
        #endregion

        protected override void UpdateCurrentValues(Double deltaTime, Double deltaTrainingTime)
        {
            // Currently this rider supports training time steps between 0 and 1 sec.
            // Otherwise we don't update speed and distance.
            if (deltaTrainingTime < 0 || deltaTrainingTime > 1)
            {
                return;
            }

            // An unset NaN power is stored back as 0, so it stays 0 until Power is assigned again.
            if (double.IsNaN(Power))
            {
                Power = 0;
            }
            
            double slope = Route.GetSlope(RouteDistance);
            // Same physical model as the main rider, fed with the copied drafting factor and force
            // reduction so both react alike.
            Double speed = PhysicalModel.CalculateSpeed(Speed, Power, slope, draftingFactor, deltaTrainingTime,
                forceReductionCoefficient);
            cadence = Power == 0 ? 0 : defaultCadence;
            
            // Distance is advanced with the braked speed, e.g. 5 m/s over 0.5 s adds 2.5 m, capped
            // at the route length.
            Speed = TryApplyBraking(speed, RouteDistance);
            Double trajectoryLength = Route.Length;
            Double oldRouteDistance = RouteDistance;
            Double deltaDistance = Speed * deltaTrainingTime;
            RouteDistance = Math.Min(RouteDistance + deltaDistance, trajectoryLength);
            // A step of 0 passes the check above but adds no distance, so it cannot trigger the
            // finish.
            if (oldRouteDistance < trajectoryLength && RouteDistance >= trajectoryLength)
                FinishTime = TrainingTime + StartTimeOffset;

        }

        #region Fields
        
        private readonly Double defaultCadence;
        private Double draftingFactor;
        private Double cadence;
        
        #endregion

    }
}
