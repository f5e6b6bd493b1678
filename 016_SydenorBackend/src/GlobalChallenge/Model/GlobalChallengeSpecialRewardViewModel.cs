/*
 * Builds the special-reward view model: the joined flag and web link are copied, while the promo
 * reward and each stage go through GlobalChallengeConverter, keeping stage order.
 */
using SoldeTia.Bff.Model.Content.Response.GlobalChallenge;
using Sydenor.Backend.ContentProvider.Model;
using System.Collections.Generic;

namespace Sydenor.Backend.GlobalChallenge.Model
{
    public class GlobalChallengeSpecialRewardViewModel : IContentData
    {
        public GlobalChallengeSpecialRewardViewModel(GlobalChallengeSpecialRewardViewModelContractData data)
        {
            Joined = data.Joined;
            WebUrl = data.WebUrl;
            PromoReward = GlobalChallengeConverter.ConvertToModel(data.PromoReward);
            Stages = data.Stages.ConvertAll(stage =>
                GlobalChallengeConverter.ConvertToModel(stage));
            // Assigns the contract's own list reference, so this list is shared with data rather
            // than rebuilt the way Stages is.
            UserCompletedStageIndices = data.UserCompletedStageIndices;
        }

        public bool Joined { get; }

        public string WebUrl { get; }

        public GlobalChallengeRealRewardsData PromoReward { get; } = null;

        public List<GlobalChallengeStageData> Stages { get; }

        public List<int> UserCompletedStageIndices { get; }
    }
}
