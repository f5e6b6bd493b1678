/*
 * The tile shown for a training plan, built in two ways. From its BFF contract it gets context,
 * click action and progress. From a plan-list view model it gets neither context, click action nor
 * progress. Analytics use the address when one is given, and otherwise a "training-plan"
 * identifier with the plan id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Recommendation.Model;
using SoldeTia.Bff.Model.Content.Response.TrainingPlan;
using SoldeTia.Bff.Model.Response;

namespace Sydenor.Backend.TrainingPlan.Model
{
    public class TrainingPlanTileViewModel : BaseTileViewModel
    {
        public int Id { get; }
        public string Name { get; }
        public string Description { get; }
        public Uri BackgroundImageUrl { get; }

        public TimeSpan TotalTrainingUnitsDuration { get; }
        public int CoinsForCompletion { get; }
        public TimeSpan ExpectedPlanDuration { get; }
        public TimeSpan AverageWorkloadPerWeek { get; }
        public int TrainingUnitsCount { get; }
        public IReadOnlyList<TrainingPlanTag> Tags { get; }
        public TrainingPlanState State { get; }
        public ProgressData Progress { get; }
        public override ITileAnalyticsData Analytics { get; }

        public TrainingPlanTileViewModel(TrainingPlanTileViewModelContractData data, IAddressable address = null) : base(data.Context, data.OnClickAction)
        {
            if (data == null) throw new ArgumentNullException(nameof(data), "Contract data cannot be null.");

            Id = data.Id;
            Name = data.Name;
            Description = data.Description;
            // new Uri throws on a null, relative or malformed string, so a bad URL fails the whole
            // tile. TrainingPlanViewModel uses TryCreate instead and leaves the URL null.
            BackgroundImageUrl = new Uri(data.BackgroundImageUrl);
            TotalTrainingUnitsDuration = data.TotalTrainingUnitsDuration;
            CoinsForCompletion = data.CoinsForCompletion;
            ExpectedPlanDuration = data.ExpectedPlanDuration;
            AverageWorkloadPerWeek = data.AverageWorkloadPerWeek;
            TrainingUnitsCount = data.TrainingUnitsCount;
            // Null tags become an empty list, so Tags is never null on this path.
            Tags = data.Tags != null ? data.Tags.Select(t => new TrainingPlanTag(t)).ToList() : new List<TrainingPlanTag>();
            State = data.State;
            // Without progress in the contract, Progress stays null.
            Progress = data.Progress != null ? new ProgressData(data.Progress) : null;
            // For example, plan 17 with no address gets TileAnalyticsData("training-plan", "17").
            Analytics = address != null ? new AddressableTileAnalyticsData(address) : new TileAnalyticsData("training-plan", Id.ToString());
        }

        /// <summary>
        /// The tile of a plan from the plan list, which carries no progress.
        /// </summary>
        public TrainingPlanTileViewModel(TrainingPlanViewModel plan) : base(null, null)
        {
            // Passing null to base means this tile has no context and no click action.
            if (plan == null) throw new ArgumentNullException(nameof(plan));

            Id = plan.Id;
            Name = plan.Name;
            Description = plan.Description;
            // This can be null when the plan's URL failed TryCreate.
            BackgroundImageUrl = plan.BackgroundImageUrl;
            TotalTrainingUnitsDuration = plan.TotalTrainingUnitsDuration;
            CoinsForCompletion = plan.CoinsForCompletion;
            ExpectedPlanDuration = plan.ExpectedPlanDuration;
            AverageWorkloadPerWeek = plan.AverageWorkloadPerWeek;
            TrainingUnitsCount = plan.TrainingUnitsCount;
            // The plan's tag list is shared, not copied.
            Tags = plan.Tags;
            State = plan.State;
            // The plan's analytics object is reused, so both report the same identity; Progress is
            // never set here and stays null.
            Analytics = plan.Analytics;
        }
    }
}
