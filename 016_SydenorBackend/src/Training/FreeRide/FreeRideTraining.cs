/*
 * Base for route trainings driven by one FreeRideRider and exposes that rider's TargetValue
 * directly. Subclasses call InitializeControlMode to choose ERG or simulation resistance. Each
 * resistance update then sends the target either as power or as a slope combined with the rider's
 * physical model and drafting factor. Analytics data gains the route id.
 */
using System;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Device;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Training.Analytics;
using Sydenor.Backend.Training.Riders;
using Object = System.Object;

namespace Sydenor.Backend.Training.FreeRide
{
    public abstract class FreeRideTraining : BaseRouteTraining<FreeRideRider>
    {
        public double TargetValue
        {
            get => MainRider.TargetValue;
            set => MainRider.TargetValue = value;
        }

        /// <summary>
        /// Holds the enum's default until InitializeControlMode runs; any mode other than SimMode
        /// sends target power.
        /// </summary>
        private ResistanceControlMode ControlMode { get; set; }

        protected FreeRideTraining(FreeRideRider rider, RouteDetail routeData, Guid trainingSessionId,
            ActivityTrainingType trainingType) : base(routeData, rider, trainingSessionId, trainingType) { }

        protected override bool UpdateResistanceCycling(ResistanceController controller)
        {
            // Without a drafting controller, the drafting factor passed is 0.
            return ControlMode switch
            {
                ResistanceControlMode.ErgMode => controller.SetTargetPower(TargetValue),
                ResistanceControlMode.SimMode => controller.SetTargetSlope(MainRider.PhysicalModel, TargetValue, MainRider.DraftingController?.FactorForResistanceControl ?? 0),
                _ => controller.SetTargetPower(TargetValue)
            };
        }

        protected void InitializeControlMode(ResistanceControlMode mode,
            double? explicitTargetValue = null)
        {
            ControlMode = mode;
            // A null target keeps the rider's current TargetValue, which was taken from its
            // settings.
            if (explicitTargetValue != null)
                TargetValue = explicitTargetValue.Value;
        }
        
        public override MainTrainingActivityAnalyticsData GetAnalyticsData()
        {
            var analyticsResults = base.GetAnalyticsData();
            analyticsResults.RouteId = RouteId;
            return analyticsResults;
        }
    }
}
