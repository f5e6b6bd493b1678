/*
 * Model of one unit in a plan block, mapping the raw unit type to TrainingPlanUnitType and
 * duration seconds to a TimeSpan. Finished and UnitType together decide which unit counts as next.
 */
using System;
using SoldeTia.Bff.Model.Response;

namespace Sydenor.Backend.TrainingPlan.Model
{
    public class TrainingPlanUnit
    {
        public TrainingPlanUnit(TrainingPlanUnitContractData container)
        {
            Id = container.Id;
            UnitId = container.UnitId;
            // The cast does not check the number, so unknown types pass through as plain enum
            // values.
            UnitType = (TrainingPlanUnitType)container.UnitType;
            // For example, 1800 seconds becomes 30 minutes.
            Duration = TimeSpan.FromSeconds(container.DurationSecond);
            Order = container.Order;
            Finished = container.Finished;
        }

        public int Id { get; }
        public int UnitId { get; }
        public TrainingPlanUnitType UnitType { get; }
        public TimeSpan Duration { get; }
        public int Order { get; }
        public bool Finished { get; }
    }
}
