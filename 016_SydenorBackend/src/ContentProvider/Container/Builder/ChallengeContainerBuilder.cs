/*
 * Turns challenge and club challenge content records into client containers. CanBuild accepts only
 * the two tile entity types. Build, however, switches on the runtime type of the record's Data and
 * also maps header and buttons records. It sends those through ContentContainerFactory, so their
 * addresses gain the fixed header or action-buttons component.
 */
using SoldeTia.Bff.Model.Content;
using Sydenor.Backend.Challenge.Content.Container;
using Sydenor.Backend.Challenge.Models;
using Sydenor.Backend.ClubChallenge.Models;
using System;
using System.Net.Http;

namespace Sydenor.Backend.ContentProvider.Container.Builder
{
    public class ChallengeContainerBuilder : IContainerBuilder
    {
        public bool CanBuild(ContentEntityType entityType)
        {
            return entityType == ContentEntityType.ChallengeTile
                   || entityType == ContentEntityType.ClubChallengeTile;
        }
        
        public IContentContainer Build(ContentDataContainerContractData dataContainer)
        {
            // The resolved client address is shared by the container and, for tiles, also by the
            // view model.
            var address = dataContainer.ExtractAddress();
            
            switch (dataContainer.Data)
            {
                case SoldeTia.Bff.Model.Content.Response.Challenge.ChallengeHeaderViewModelContractData a:
                    return ContentContainerFactory.CreateDetailPageHeader(address, new ChallengeHeaderViewModel(a));
                    
                case SoldeTia.Bff.Model.Content.Response.Challenge.ChallengeButtonsViewModelContractData a:
                    return ContentContainerFactory.CreateDetailPageButtons(address, new ChallengeButtonsViewModel(a));
                    
                case SoldeTia.Bff.Model.Content.Response.Challenge.ChallengeTileViewModelContractData a:
                    return new ChallengeTileContainer(address
                        , new ChallengeTileViewModel(a, address));

                case SoldeTia.Bff.Model.Content.Response.ClubChallenge.ClubChallengeTileViewModelContractData a:
                    return new ClubChallengeTileContainer(address
                        , new ClubChallengeTileViewModel(a, address));
                
                default:
                    // Unmatched data types, including null data, end here, with the type name or
                    // null in the message.
                    throw new ArgumentOutOfRangeException("Unknown container data: " + (dataContainer.Data?.GetType().FullName ?? "null"));
            }
        }
    }
}
