/*
 * Read-only model of one block of a plan, built from its contract, with units wrapped as
 * TrainingPlanUnit and sorted by their Order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeTia.Bff.Model.Response;

namespace Sydenor.Backend.TrainingPlan.Model
{
    public class TrainingPlanBlock
    {
        public TrainingPlanBlock(TrainingPlanBlockContractData container)
        {
            Id = container.Id;
            Name = container.Name;
            Order = container.Order;
            // Unit orders 3, 1, 2 become 1, 2, 3, and OrderBy keeps ties in contract order. A null
            // list becomes an empty array, so TrainingUnits is never null.
            TrainingUnits = container.TrainingUnits?
                                     .OrderBy(b => b.Order)
                                     .Select(tu => new TrainingPlanUnit(tu))
                                     .ToList()
                                     .AsReadOnly() ??
                            (IReadOnlyList<TrainingPlanUnit>)Array.Empty<TrainingPlanUnit>();
        }

        public int Id { get; }
        public string Name { get; }
        public int Order { get; }
        public IReadOnlyList<TrainingPlanUnit> TrainingUnits { get; }
    }
}
