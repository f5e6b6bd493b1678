/*
 * Builds the tile view model for one challenge stage from contract data. It copies scalar values,
 * converts rewards through GlobalChallengeConverter and maps the contract state enum onto the
 * model enum. Missing reward data becomes empty objects, so consumers never see null rewards.
 * Analytics come from the supplied address or, without one, from a fixed stage category keyed by
 * stage index or the final-stage name.
 */
using SoldeTia.Bff.Model.Content.Response.GlobalChallenge;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sydenor.Backend.GlobalChallenge.Model
{
    public class GlobalChallengeStageViewModel : BaseTileViewModel
    {
        public GlobalChallengeStageViewModel(GlobalChallengeStageTileViewModelContractData data,
            IAddressable address = null)
            : base(data.Context)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            Id = data.Id;
            Title = data.Title;
            Description = data.Description;
            IsFinalStage = data.IsFinalStage;
            StageIndex = data.StageIndex;
            StageCount = data.StageCount;
            CompletedStages = data.UserCompletedStagesCount;
            HasUserJoined = data.HasUserJoined;
            // A null contract VirtualRewards yields an empty GlobalChallengeVirtualRewardsData;
            // the trailing ?? also covers a converter that returns null.
            VirtualRewards = (data.VirtualRewards != null
                    ? GlobalChallengeConverter.ConvertToModel(data.VirtualRewards)
                    : null)
                ?? new GlobalChallengeVirtualRewardsData();
            // Null RealRewards becomes an empty list; otherwise each reward is converted, in
            // order, into a new list.
            RealRewards = data.RealRewards?.Select(r =>
                        GlobalChallengeConverter.ConvertToModel(r))
                    .ToList()
                ?? new List<GlobalChallengeRealRewardsData>();
            TargetMeters = data.TargetMeters;
            MetersContributed = data.MetersContributed;
            IsUserCompleted = data.UserCompleted;
            IsUserRewardClaimed = data.UserRewardClaimed;
            BadgeUrl = data.BadgeUrl;
            WebUrl = data.WebUrl;
            State = ConvertState(data.State);
            // Without an address the item key is the stage index as text, or "final" for the final
            // stage: non-final stage 2 gives ("global-challenge-stage", "2"), and a final stage
            // gives ("global-challenge-stage", "final").
            Analytics = address == null
                    ? new TileAnalyticsData("global-challenge-stage",
                        $"{(IsFinalStage ? FinalStageAnalyticName : StageIndex.ToString())}")
                    : new AddressableTileAnalyticsData(address)
                as ITileAnalyticsData;
        }

        /// <summary>
        /// Analytics key used in place of the index when the stage is the final one.
        /// </summary>
        public const string FinalStageAnalyticName = "final";

        public int StageIndex { get; }

        public bool IsFinalStage { get; }

        public GlobalChallengeVirtualRewardsData VirtualRewards { get; private set; }

        public List<GlobalChallengeRealRewardsData> RealRewards { get; private set; }

        public int StageCount { get; private set; }

        public int CompletedStages { get; private set; }

        public double MetersContributed { get; private set; }

        public double TargetMeters { get; private set; }

        public GlobalChallengeStageState State { get; private set; }

        public bool IsUserCompleted { get; private set; }

        public bool HasUserJoined { get; private set; }

        public string BadgeUrl { get; private set; }

        public string WebUrl { get; private set; }

        public string Id { get; private set; }

        public string Title { get; private set; }

        public string Description { get; private set; }

        public bool IsUserRewardClaimed { get; private set; }

        public override ITileAnalyticsData Analytics { get; }

        private static GlobalChallengeStageState ConvertState(GlobalChallengeStageStateContractType contractState)
        {
            // Any contract value other than the three known ones falls back to Locked, so an
            // unexpected state never shows as Active or Completed.
            return contractState switch
            {
                GlobalChallengeStageStateContractType.Locked => GlobalChallengeStageState.Locked,
                GlobalChallengeStageStateContractType.Active => GlobalChallengeStageState.Active,
                GlobalChallengeStageStateContractType.Completed => GlobalChallengeStageState.Completed,
                _ => GlobalChallengeStageState.Locked
            };
        }
    }
}
