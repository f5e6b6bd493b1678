/*
 * Fixed values for control workouts. The slope default of 0.03 lies inside the range -0.01 to 0.2.
 * A slope click step of 0.001 is one fifth of the hold step of 0.005, the same ratio as power's 5
 * and 25.
 */
namespace Sydenor.Backend.Workout.ControlWorkout
{
    public static class ControlWorkoutConstants
    {
        public const string ControlWorkoutId = "control-workout";

        /// <summary>
        /// At 7 per minute, one hour comes to 420 coins.
        /// </summary>
        public const int ControlWorkoutCoinsPerMinute = 7;
        
        public const float SlopeControlWorkoutDefaultSlope = 0.03f;
        public const float SlopeControlWorkoutMinSlope = -0.01f;
        public const float SlopeControlWorkoutMaxSlope = 0.2f;
        public const float SlopeControlWorkoutAdjustStepClick = 0.001f;
        public const float SlopeControlWorkoutAdjustStepHold = 0.005f;
        public const int PowerControlWorkoutAdjustStepClick = 5;
        public const int PowerControlWorkoutAdjustStepHold = 25;
        
        /// <summary>
        /// A range of 0 to 2000 with a step of 5 gives 400 steps. These values are doubles, while
        /// the power control steps are ints.
        /// </summary>
        public const double TrainingPowerIncrease = 5;
        public const double TrainingPowerMin = 0;
        public const double TrainingPowerMax = 2000;
    }
}
