/*
 * Builds long-term challenge containers in two steps. Build validates the single accepted contract
 * type and converts it into one LongTermChallengeViewModel. BuildByType then chooses the container
 * from DataContainerType rather than from the data's runtime type, so the same view model backs
 * tiles, headers, button groups, maps, progress tracks and upgrade containers.
 */
using System;
using SoldeTia.Bff.Model.Content;
using SoldeTia.Bff.Model.Content.Response.LongTermChallenge;
using Sydenor.Backend.LongTermChallenge.Content.Container;
using Sydenor.Backend.LongTermChallenge.Model;

namespace Sydenor.Backend.ContentProvider.Container.Builder
{
    public class LongTermChallengeContainerBuilder : IContainerBuilder
    {
        public bool CanBuild(ContentEntityType entityType)
        {
            return entityType == ContentEntityType.LongTermChallengeTileContent;
        }

        public IContentContainer Build(ContentDataContainerContractData dataContainer)
        {
            // The null-conditional check covers both a null container and a null Data. Either case
            // is reported as ArgumentNullException before any address is extracted.
            if (dataContainer?.Data == null)
            {
                throw new ArgumentNullException(nameof(dataContainer.Data), "The data container contains no data.");
            }

            if (!(dataContainer.Data is LongTermChallengeViewModelContractData contractData))
            {
                throw new ArgumentOutOfRangeException("Unknown container data: " + (dataContainer.Data?.GetType().FullName ?? "null"));
            }

            IAddressable address = dataContainer.ExtractAddress();
            // The view model is created once and passed unchanged to whichever container
            // BuildByType selects.
            return BuildByType(dataContainer.DataContainerType, address, new LongTermChallengeViewModel(contractData, address));
        }

        private static IContentContainer BuildByType(ContentDataContainerType type, IAddressable address, LongTermChallengeViewModel viewModel)
        {
            // For example, FullMap yields a LongTermChallengeMapContainer and Achievement yields a
            // LongTermChallengeUpgradeContainer. Any value without a case reaches the throw below,
            // even with valid contract data, and the exception carries the offending type.
            switch (type)
            {
                case ContentDataContainerType.PreviewCard:
                    return new LongTermChallengeTileContainer(address, viewModel);
                case ContentDataContainerType.Header:
                    return ContentContainerFactory.CreateDetailPageHeader<LongTermChallengeViewModel>(address, viewModel);
                case ContentDataContainerType.ButtonGroup:
                    return ContentContainerFactory.CreateDetailPageButtons<LongTermChallengeViewModel>(address, viewModel);
                case ContentDataContainerType.FullMap:
                    return new LongTermChallengeMapContainer(address, viewModel);
                case ContentDataContainerType.TrackProgress:
                    return new LongTermChallengeProgressContainer(address, viewModel);
                case ContentDataContainerType.Achievement:
                    return new LongTermChallengeUpgradeContainer(address, viewModel);
            }

            throw new ArgumentOutOfRangeException(nameof(type), type, "Unsupported container type for LongTermChallenge.");
        }
    }
}
