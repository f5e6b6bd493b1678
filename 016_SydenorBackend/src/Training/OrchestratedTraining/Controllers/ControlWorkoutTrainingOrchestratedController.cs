/*
 * Moves the target of a free-ride control workout one step up or down. In slope mode, which
 * applies when the training is a SlopeControlWorkoutTraining, a bike with a shifting controller
 * gets a virtual gear shift instead and the target stays unchanged. Without such a controller the
 * slope target moves by 0.001 within [-0.01, 0.2]. In power mode it moves by 5 within [0, 2000].
 */
using System;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.Training.FreeRide;
using Sydenor.Backend.Training.Workout.ControlWorkout;
using PeldaRia.Maths;

namespace Sydenor.Backend.Training.OrchestratedTraining.Controllers
{
    public class ControlWorkoutTrainingOrchestratedController : WorkoutTrainingOrchestratedControllerBase
    {
        //! Note: The FTMS standard uses 0.1% increments of slope.
        const double SimIncrementStep = 0.1f / 100; 

        /// <summary>
        /// Slope target bounds as fractions, so -1% to 20% at the 0.001 step size.
        /// </summary>
        const double SimMinTarget = -0.01f;
        const double SimMaxTarget = 0.2f;

        /// <summary>
        /// Power target step and bounds, used with Math.Clamp in both directions.
        /// </summary>
        const double PowerIncrementStep = 5.0;
        const double PowerMinTarget = 0.0;
        const double PowerMaxTarget = 2000.0;

        private readonly DeviceSetManager deviceSetManager;

        public FreeRideTraining ControlWorkoutTraining { get; }

        public bool IsInSimControlMode => ControlWorkoutTraining is SlopeControlWorkoutTraining;

        public ControlWorkoutTrainingOrchestratedController(
            FreeRideTraining controlWorkoutTraining, DeviceSetManager deviceSetManager)
            : base(controlWorkoutTraining)
        {
            ControlWorkoutTraining = controlWorkoutTraining;
            this.deviceSetManager = deviceSetManager;
        }

        public void IncreaseTarget()
        {
            if (IsInSimControlMode)
            {
                // With a shifting controller present, each call shifts one virtual gear harder and
                // TargetValue is not touched.
                if (deviceSetManager?.BikeDeviceSet?.ShiftingAdapter?.Controller != null)
                {
                    deviceSetManager?.BikeDeviceSet?.ShiftingAdapter?.Controller?.ApplyShift(Device.Shifting.VirtualGearing
                        .ShiftAction.GearHarder);
                }
                else
                {
                    // Clamping keeps the target inside its range: 0.1995 plus 0.001 gives 0.2005,
                    // stored as 0.2.
                    ControlWorkoutTraining.TargetValue =
                        Math.Clamp(
                            ControlWorkoutTraining.TargetValue + SimIncrementStep, 
                            SimMinTarget, SimMaxTarget);
                }
            }
            else
            {
                // In power mode 1998 plus 5 is clamped to 2000, and a further call leaves it at
                // 2000.
                ControlWorkoutTraining.TargetValue =
                    Math.Clamp(ControlWorkoutTraining.TargetValue + PowerIncrementStep, PowerMinTarget,
                        PowerMaxTarget);
            }
        }

        public void DecreaseTarget()
        {
            if (IsInSimControlMode)
            {
                if (deviceSetManager?.BikeDeviceSet?.ShiftingAdapter?.Controller != null)
                {
                    deviceSetManager?.BikeDeviceSet?.ShiftingAdapter?.Controller?.ApplyShift(Device.Shifting.VirtualGearing
                        .ShiftAction.GearEasier);
                }
                else
                {
                    // Stepping down from -0.0095 gives -0.0105, which is clamped to -0.01.
                    ControlWorkoutTraining.TargetValue =
                        Math.Clamp(
                            ControlWorkoutTraining.TargetValue - SimIncrementStep, 
                            SimMinTarget, SimMaxTarget);
                }
            }
            else
            {
                ControlWorkoutTraining.TargetValue =
                    Math.Clamp(ControlWorkoutTraining.TargetValue - PowerIncrementStep, PowerMinTarget,
                        PowerMaxTarget);
            }
        }
    }
}
