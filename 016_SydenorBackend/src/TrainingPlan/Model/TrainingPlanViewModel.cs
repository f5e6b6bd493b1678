/*
 * Builds a common plan view model from its contract and converts the raw fields. Seconds and days
 * become TimeSpans, the weekly workload is computed, and the plan state comes from the last user
 * session. TrainingPlanDetailViewModel extends it with blocks, the FTP promo flag and a computed
 * next unit. Tiles made from it have no context or click action, because the base receives nulls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Model;
using SoldeTia.Bff.Model.Content.Response.TrainingPlan;
using SoldeTia.Bff.Model.Response;

namespace Sydenor.Backend.TrainingPlan.Model
{
    [Obsolete("Do not use the common detail view model - use the specific one instead.")]
    public class TrainingPlanViewModel : BaseTileViewModel
    {
        public int Id { get; }
        public string Name { get; }
        public string Description { get; }
        public Uri BackgroundImageUrl { get; }
        
        public TimeSpan TotalTrainingUnitsDuration { get; }
        public int BlocksCount { get; }
        public int CoinsForCompletion { get; }
        public TimeSpan ExpectedPlanDuration { get; }
        public int TrainingUnitsCount { get; }
        public IReadOnlyList<TrainingPlanTag> Tags { get; }
        public TrainingPlanSession LastUserSession { get; }
        public TrainingPlanState State { get; }
        public TimeSpan AverageWorkloadPerWeek { get; }
        public override ITileAnalyticsData Analytics { get; }

        public TrainingPlanViewModel(TrainingPlanContractData container, IAddressable address = null) : base(null, null)
        {
            if (container == null)
                throw new ArgumentNullException("TrainingPlanViewModel cannot be created because container is null.");

            Id = container.Id;
            Name = container.Name;
            Description = container.Description;
           
            // A relative or malformed URL leaves BackgroundImageUrl null instead of throwing.
            if (Uri.TryCreate(container.BackgroundImageUrl, UriKind.Absolute, out var backgroundImageUri))
            {
                BackgroundImageUrl = backgroundImageUri;
            }
            
            TotalTrainingUnitsDuration = TimeSpan.FromSeconds(container.TotalDurationSeconds);
            BlocksCount = container.BlocksCount;
            CoinsForCompletion = container.CoinsForCompletion;
            // The contract counts the expected duration in whole days, so 28 becomes a 28-day
            // TimeSpan.
            ExpectedPlanDuration = TimeSpan.FromDays(container.ExpectedDurationDays);
            TrainingUnitsCount = container.TrainingUnitsCount;
            // Either way Tags is a read-only list and is never null.
            Tags = container.Tags == null
                   ? new List<TrainingPlanTag>().AsReadOnly()
                   : container.Tags.Select(t => new TrainingPlanTag(t)).ToList().AsReadOnly();
            LastUserSession = container.LastUserSessionContract != null
                              ? new TrainingPlanSession(container.LastUserSessionContract)
                              : null;
            // Total unit time is spread over the plan's weeks: 72000 s (20 h) over 28 days, which
            // is 4 weeks, gives 18000 s, or 5 h a week. The zero check matters because dividing by
            // zero weeks gives infinity, and TimeSpan.FromSeconds throws on that.
            AverageWorkloadPerWeek = ExpectedPlanDuration.TotalDays != 0
                                     ? TimeSpan.FromSeconds(TotalTrainingUnitsDuration.TotalSeconds / (ExpectedPlanDuration.TotalDays / 7d))
                                     : TimeSpan.Zero;
            // This must run after LastUserSession is set, since the state comes from it.
            State = TrainingStateFromSession(LastUserSession);
            // Without an address, analytics use "training-plan" and the plan id, as the tile view
            // model does.
            Analytics = address != null ? new AddressableTileAnalyticsData(address) : new TileAnalyticsData("training-plan", Id.ToString());
        }
        
        /// <summary>
        /// No session or a cancelled one means NotRegistered, so the plan can start again. Any new
        /// session state throws when the model is built.
        /// </summary>
        private static TrainingPlanState TrainingStateFromSession(TrainingPlanSession session)
        {
            if (session == null)
                return TrainingPlanState.NotRegistered;

            switch (session.State)
            {
                case TrainingPlanSessionState.Active:
                    return TrainingPlanState.InProgress;
                case TrainingPlanSessionState.Completed:
                    return TrainingPlanState.Completed;
                case TrainingPlanSessionState.Cancelled:
                    return TrainingPlanState.NotRegistered;  
                default:
                    throw new AggregateException("Unknown TrainingPlanSessionState");
            }
        }
    }  
    
    /// <summary>
    /// The detail version of the plan adds the blocks in contract order, the FTP promo flag, and a
    /// next unit computed from the blocks.
    /// </summary>
    public class TrainingPlanDetailViewModel : TrainingPlanViewModel
    {
        public bool ShouldShowFtpPromo { get; }

        public IReadOnlyList<TrainingPlanBlock> Blocks { get; }

        /// <summary>
        /// Recomputed on every read: the first unfinished Workout, taking blocks in list order and
        /// units in their sorted order. Blocks are not sorted by their own Order. Null Blocks, or
        /// no match, gives null.
        /// </summary>
        public TrainingPlanUnit NextUnit => Blocks?
            .Select(block => block.TrainingUnits?
                .FirstOrDefault(tu => !tu.Finished && tu.UnitType == TrainingPlanUnitType.Workout))
            .FirstOrDefault(tu => tu != null);

        /// <summary>
        /// A null TrainingPlan inside data is rejected by the base constructor.
        /// </summary>
        public TrainingPlanDetailViewModel(TrainingPlanDetailContractData data, bool shouldShowFtpPromo = false) : base(data.TrainingPlan)
        {
            if (data == null)
                throw new ArgumentNullException("TrainingPlanViewModel cannot be created because data is null.");

            // Null blocks become an empty array, so Blocks is never null and NextUnit finds
            // nothing.
            Blocks = data.TrainingPlanBlocks?
                         .Select(b => new TrainingPlanBlock(b))
                         .ToList()
                         .AsReadOnly() ??
                     (IReadOnlyList<TrainingPlanBlock>)Array.Empty<TrainingPlanBlock>();

            // The promo flag comes from the caller, defaults to false, and is not read from the
            // contract.
            ShouldShowFtpPromo = shouldShowFtpPromo;
        }
    }
}
