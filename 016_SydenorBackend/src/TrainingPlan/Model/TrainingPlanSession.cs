/*
 * Model of a user's session on a plan, converting the contract's raw state into
 * TrainingPlanSessionState and elapsed seconds into a TimeSpan.
 */
using System;
using SoldeTia.Bff.Model.Response;

namespace Sydenor.Backend.TrainingPlan.Model
{
    public class TrainingPlanSession
    {
        public TrainingPlanSession(TrainingPlanSessionContractData container)
        {
            if (container == null)
                throw new ArgumentNullException(nameof(container));

            Id = container.Id;
            // The cast accepts any number. An undefined value passes here and later reaches the
            // throwing default branch of TrainingPlanViewModel's state mapping.
            State = (TrainingPlanSessionState)container.State;
            StartTime = container.StartTime;
            FinishedUnitsCount = container.FinishedUnitsCount;
            // For example, 5400 seconds becomes 1 h 30 min.
            ElapsedTime = TimeSpan.FromSeconds(container.ElapsedTimeSeconds);
        }

        public int Id { get; }
        public TrainingPlanSessionState State { get; }
        public DateTime StartTime { get; }
        public int FinishedUnitsCount { get; }
        public TimeSpan ElapsedTime { get; }
    }
}
