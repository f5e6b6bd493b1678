/*
 * Turns achievement content records from the remote response into client containers. Build
 * resolves the record's address, then picks the container by the runtime type of its Data. Header
 * records go through ContentContainerFactory.CreateDetailPageHeader, which adds a header component
 * to the address. Tile records are wrapped in their own tile containers, whose view models also
 * receive the address.
 */
using SoldeTia.Bff.Model.Content;
using Sydenor.Backend.Achievement.Content.Container;
using Sydenor.Backend.Achievement.Model;
using System;
using System.Net.Http;

namespace Sydenor.Backend.ContentProvider.Container.Builder
{
    public class AchievementContainerBuilder : IContainerBuilder
    {
        public bool CanBuild(ContentEntityType entityType)
        {
            return entityType == ContentEntityType.Achievement
                   || entityType == ContentEntityType.AchievementReward
                   || entityType == ContentEntityType.Achievements;
        }

        public IContentContainer Build(ContentDataContainerContractData dataContainer)
        {
            var address = dataContainer.ExtractAddress();
            
            // Dispatch uses only the data type, not the entity type that CanBuild tests.
            switch (dataContainer.Data)
            {
                case SoldeTia.Bff.Model.Content.Response.Achievement.AchievementHeaderViewModelContractData a:
                    return ContentContainerFactory.CreateDetailPageHeader(address, new AchievementHeaderViewModel(a));
                    
                case SoldeTia.Bff.Model.Content.Response.Achievement.AchievementTileViewModelContractData a:
                    return new AchievementTileContainer(address
                        , new AchievementTileViewModel(a, address));
                    
                case SoldeTia.Bff.Model.Content.Response.Achievement.AchievementRewardTileViewModelContractData a:
                    return new AchievementRewardTileContainer(address
                        , new AchievementRewardTileViewModel(a, address));

                case SoldeTia.Bff.Model.Content.Response.Achievement.AchievementsScreenHeaderViewModelContractData a:
                    return ContentContainerFactory.CreateDetailPageHeader(address
                        , new AchievementsScreenHeaderViewModel(a));
                
                default:
                    // Any other data type, or null data, throws; the message names the unmatched
                    // type or says null.
                    throw new ArgumentOutOfRangeException("Unknown container data: " + (dataContainer.Data?.GetType().FullName ?? "null"));
            }
        }
    }
}
