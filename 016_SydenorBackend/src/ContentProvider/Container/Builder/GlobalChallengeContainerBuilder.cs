/*
 * Builds the containers for global challenge pages: tiles, stage tiles, header, buttons, progress,
 * special reward and leaderboard. CanBuild accepts five related entity types. Build does not check
 * that the entity type and the data agree. It extracts the address once and picks the container
 * solely by the runtime type of Data.
 */
using SoldeTia.Bff.Model.Content;
using SoldeTia.Bff.Model.Content.Response.GlobalChallenge;
using Sydenor.Backend.GlobalChallenge.Content.Container;
using Sydenor.Backend.GlobalChallenge.Model;

namespace Sydenor.Backend.ContentProvider.Container.Builder
{
    public class GlobalChallengeContainerBuilder : IContainerBuilder
    {
        public bool CanBuild(ContentEntityType entityType)
        {
            return entityType == ContentEntityType.GlobalChallenge ||
                entityType == ContentEntityType.GlobalChallengeProgress ||
                entityType == ContentEntityType.GlobalChallengeLeaderboard ||
                entityType == ContentEntityType.GlobalChallengeSpecialReward ||
                entityType == ContentEntityType.GlobalChallengeStage;
        }

        public IContentContainer Build(ContentDataContainerContractData dataContainer)
        {
            IAddressable address = dataContainer.ExtractAddress();
            switch (dataContainer.Data)
            {
                // Tile and stage-tile view models take the address along with the contract. The
                // header, buttons, progress, special reward and leaderboard view models are built
                // from the contract alone.
                case GlobalChallengeTileViewModelContractData contractData:
                    return new GlobalChallengeTileContainer(address, new GlobalChallengeViewModel(contractData, address));
                case GlobalChallengeHeaderViewModelContractData contractData:
                    // Header and buttons go through the shared ContentContainerFactory helpers.
                    // Progress, special reward and leaderboard use dedicated container classes
                    // that are constructed directly.
                    return ContentContainerFactory.CreateDetailPageHeader<GlobalChallengeHeaderViewModel>(address, new GlobalChallengeHeaderViewModel(contractData));
                case GlobalChallengeButtonsViewModelContractData contractData:
                    return ContentContainerFactory.CreateDetailPageButtons<GlobalChallengeButtonsViewModel>(address, new GlobalChallengeButtonsViewModel(contractData));
                case GlobalChallengeProgressViewModelContractData contractData:
                    return new GlobalChallengeProgressContainer(address, new GlobalChallengeProgressViewModel(contractData));
                case GlobalChallengeSpecialRewardViewModelContractData contractData:
                    return new GlobalChallengeSpecialRewardContainer(address, new GlobalChallengeSpecialRewardViewModel(contractData));
                case GlobalChallengeLeaderboardViewModelContractData contractData:
                    return new GlobalChallengeLeaderboardContainer(address, new GlobalChallengeLeaderboardViewModel(contractData));
                case GlobalChallengeStageTileViewModelContractData contractData:
                    return new GlobalChallengeStageTileContainer(address, new GlobalChallengeStageViewModel(contractData, address));
            }

            // Null Data matches no type pattern and lands here with "null" in the message.
            throw new System.ArgumentOutOfRangeException("Unknown container data: " + (dataContainer.Data?.GetType().FullName ?? "null"));
        }
    }
}
