/*
 * Classifies a training for analytics. Workout is the zero default.
 */
namespace Sydenor.Backend.Training.Analytics
{
    public enum AnalyticTrainingType
    {
        Workout,
        Training,
        FreeRide,
        Event,
        PowerControlWorkout,
        SlopeControlWorkout
    }
}
