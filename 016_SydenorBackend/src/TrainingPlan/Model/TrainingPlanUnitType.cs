/*
 * Unit types in a training plan. Workout is the only member, and so the zero default.
 */
namespace Sydenor.Backend.TrainingPlan.Model
{
    public enum TrainingPlanUnitType
    {
        Workout
    }
}
