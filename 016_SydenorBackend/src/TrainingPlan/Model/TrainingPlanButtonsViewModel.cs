/*
 * Holds what the plan action buttons need: id, state, FTP promo flag and next unit. It is built
 * either from its own contract or, through the obsolete constructor, from a full detail view
 * model. In the second case the next unit is found by scanning the blocks.
 */
using System;
using System.Linq;
using SoldeTia.Bff.Model.Content.Response.TrainingPlan;

namespace Sydenor.Backend.TrainingPlan.Model
{
    /// <summary>
    /// Lightweight view model containing only what's needed for training plan action buttons (Start / Resume).
    /// </summary>
    public class TrainingPlanButtonsViewModel : ContentProvider.Model.IContentData
    {
        public int Id { get; }
        public TrainingPlanState State { get; }
        public bool ShouldShowFtpPromo { get; }
        public TrainingPlanUnit NextUnit { get; }

        public TrainingPlanButtonsViewModel(TrainingPlanButtonsViewModelContractData data)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data), "Contract data cannot be null.");

            Id = data.Id;
            State = data.State;
            ShouldShowFtpPromo = data.ShouldShowFtpPromo;
            // When the contract has no next unit, NextUnit stays null and callers must check for
            // it.
            NextUnit = data.NextUnit != null ? new TrainingPlanUnit(data.NextUnit) : null;
        }

        /// <summary>
        /// Constructor for migration from content provider to BFF. Do not use this constructor anymore.
        /// </summary>
        [Obsolete("Do not use this ctor anymore - it is used just in time of migration content provider to BFF")]
        public TrainingPlanButtonsViewModel(TrainingPlanDetailViewModel data)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data), "Contract data cannot be null.");
                
            Id = data.Id;
            State = data.State;
            ShouldShowFtpPromo = data.ShouldShowFtpPromo;

            // In each block, in list order, this takes the first unit that is unfinished and of
            // type Workout, and the first block with such a unit wins. For example, block A all
            // finished and block B holding [finished workout, unfinished workout U] gives U. Null
            // Blocks, or no match, gives null. This is the same rule as
            // TrainingPlanDetailViewModel.NextUnit.
            NextUnit = data.Blocks?
                .Select(block => block.TrainingUnits?
                    .FirstOrDefault(tu => !tu.Finished && tu.UnitType == TrainingPlanUnitType.Workout))
                    .Where(tu => tu != null)
                    .FirstOrDefault();
        }
    }
}
