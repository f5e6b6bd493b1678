/*
 * Training plan states, from NotRegistered at 0, then 1 and 2.
 */
namespace SoldeTia.Bff.Model.Content.Response.TrainingPlan
{
    public enum TrainingPlanState
    {
        NotRegistered = 0,
        InProgress,
        Completed,
    }
}
