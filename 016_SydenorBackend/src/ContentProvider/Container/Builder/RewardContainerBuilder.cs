/*
 * Builds the tile container for custom reward content. Build accepts only
 * RewardTileViewModelContractData and wraps it in a RewardTileViewModel that also gets the
 * address. It then hands both to RewardTileContainer.
 */
using SoldeTia.Bff.Model.Content;
using SoldeTia.Bff.Model.Content.Response.Common;
using Sydenor.Backend.Challenge.Models;
using Sydenor.Backend.Rewards.Content.Container;

namespace Sydenor.Backend.ContentProvider.Container.Builder
{
    public class RewardContainerBuilder : IContainerBuilder
    {
        public bool CanBuild(ContentEntityType entityType)
        {
            return entityType == ContentEntityType.CustomRewardContent;
        }

        public IContentContainer Build(ContentDataContainerContractData dataContainer)
        {
            IAddressable address = dataContainer.ExtractAddress();
            switch (dataContainer.Data)
            {
                case RewardTileViewModelContractData contractData:
                    return new RewardTileContainer(address, new RewardTileViewModel(contractData, address));
            }

            // Null Data or any other payload type throws here, after the address has already been
            // extracted.
            throw new System.ArgumentOutOfRangeException("Unknown container data: " + (dataContainer.Data?.GetType().FullName ?? "null"));
        }
    }
}
