/*
 * State of a training plan session: active, completed or cancelled.
 */
namespace Sydenor.Backend.TrainingPlan.Model
{
    public enum TrainingPlanSessionState
    {
        Active,
        Completed,
        Cancelled
    }
}
