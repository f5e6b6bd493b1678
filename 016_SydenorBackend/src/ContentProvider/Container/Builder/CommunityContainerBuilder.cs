/*
 * Builds a community tile container for the CommunityTile entity type, resolving the record's
 * address once and passing it to both the container and its view model.
 */
using SoldeTia.Bff.Model.Content;
using Sydenor.Backend.Social.Community.Content.Container;
using Sydenor.Backend.Social.Community.Model;
using Sydenor.Backend.Social.Model;
using System;
using System.Net.Http;

namespace Sydenor.Backend.ContentProvider.Container.Builder
{
    public class CommunityContainerBuilder : IContainerBuilder
    {
        public bool CanBuild(ContentEntityType entityType)
        {
            return entityType == ContentEntityType.CommunityTile;
        }

        public IContentContainer Build(ContentDataContainerContractData dataContainer)
        {
            var address = dataContainer.ExtractAddress();

            switch (dataContainer.Data)
            {
                case SoldeTia.Bff.Model.Content.Response.Social.CommunityTileViewModelContractData a:
                    return new CommunityTileContainer(address, new CommunityTileViewModel(a, address));

                default:
                    // Data of any other type, or null Data, throws; the message carries the full
                    // type name or the word null.
                    throw new ArgumentOutOfRangeException("Unknown container data: " + (dataContainer.Data?.GetType().FullName ?? "null"));
            }
        }
    }
}
