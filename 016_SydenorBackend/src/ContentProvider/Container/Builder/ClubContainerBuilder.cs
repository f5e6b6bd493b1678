/*
 * Builds a club tile container for the ClubTile entity type: the record's address is resolved to a
 * client address and given to both the container and its view model.
 */
using SoldeTia.Bff.Model.Content;
using Sydenor.Backend.Social.Club.Content.Container;
using Sydenor.Backend.Social.Club.Model;
using System;
using System.Net.Http;

namespace Sydenor.Backend.ContentProvider.Container.Builder
{
    public class ClubContainerBuilder : IContainerBuilder
    {
        public bool CanBuild(ContentEntityType entityType)
        {
            return entityType == ContentEntityType.ClubTile;
        }

        public IContentContainer Build(ContentDataContainerContractData dataContainer)
        {
            var address = dataContainer.ExtractAddress();

            switch (dataContainer.Data)
            {
                case SoldeTia.Bff.Model.Content.Response.Social.ClubTileViewModelContractData a:
                    return new ClubTileContainer(address, new ClubTileViewModel(a, address));

                default:
                    // Any Data other than a club tile record, including null, throws with its type
                    // name or null in the message.
                    throw new ArgumentOutOfRangeException("Unknown container data: " + (dataContainer.Data?.GetType().FullName ?? "null"));
            }
        }
    }
}
