/*
 * Builds the tile view model for a whole challenge from contract data. Scalar fields are copied,
 * and each stage is converted through GlobalChallengeConverter into a new list. The context and
 * click action go to BaseTileViewModel. Analytics use the supplied address when one is given,
 * otherwise a fixed category keyed by challenge id.
 */
using SoldeTia.Bff.Model.Content.Response.GlobalChallenge;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Model;
using System.Collections.Generic;
using System.Linq;

namespace Sydenor.Backend.GlobalChallenge.Model
{
    public class GlobalChallengeViewModel : BaseTileViewModel
    {
        public GlobalChallengeViewModel(GlobalChallengeTileViewModelContractData data,
            IAddressable address = null)
            : base(data.Context, data.OnClickAction)
        {
            ChallengeId = data.ChallengeId;
            Title = data.Title;
            ImageUrl = data.ImageUrl;
            LogoUrl = data.LogoUrl;
            Joined = data.Joined;
            Finished = data.Finished;
            RegisteredUsersCount = data.RegisteredUsersCount;
            CurrentStageUserContributedMeters = data.CurrentStageUserContributedMeters;
            MetersPerTierToQualify = data.MetersPerTierToQualify;
            // ToList first materialises the contract's stage sequence so that List.ConvertAll can
            // run on it; the result keeps contract stage order.
            Stages = data.Stages.ToList().ConvertAll(stage =>
                    GlobalChallengeConverter.ConvertToModel(stage));
            CurrentMeters = data.CurrentMeters;
            // With no address the tile reports under the "global-challenge" category with the
            // challenge id as item, so id "abc" gives ("global-challenge", "abc").
            Analytics = address == null
                    ? new TileAnalyticsData("global-challenge", data.ChallengeId)
                    : new AddressableTileAnalyticsData(address)
                as ITileAnalyticsData;
        }

        public string ChallengeId { get; }

        public string Title { get; }

        public string ImageUrl { get; }

        public string LogoUrl { get; }

        public bool Joined { get; }

        public bool Finished { get; }

        public int RegisteredUsersCount { get; }

        public double CurrentStageUserContributedMeters { get; }
        
        public double CurrentMeters { get; }

        public double MetersPerTierToQualify { get; }

        public List<GlobalChallengeStageData> Stages { get; }

        public override ITileAnalyticsData Analytics { get; }
    }
}
