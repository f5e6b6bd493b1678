/*
 * Holds three settable double values: a training time, a workout time and a duration.
 */
namespace Sydenor.Backend.Workout
{
    public class WorkoutIntervalSkip
    {
        public double TrainingTime { get; set; }
        public double WorkoutTime { get; set; }
        public double Duration { get; set; }
    }
}
