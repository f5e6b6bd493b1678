/*
 * Turns the JSON data of the five global challenge entity types into typed contract objects, using
 * one private method per entity type. Only the main GlobalChallenge type supports several
 * containers: tile, header and buttons. Leaderboard, progress, special reward and stage each
 * accept only TileViewModel. Every combination not listed throws a not-supported exception
 * carrying the enum name. Adding an entity type takes three matching changes: CanParse, the Parse
 * switch and a new private method. Otherwise CanParse and Parse disagree.
 */
using System.Text.Json;
using SoldeTia.Bff.Model.Content;
using SoldeTia.Bff.Model.Content.Response.GlobalChallenge;
using Sydenor.Backend.ContentProvider.Exceptions;

namespace Sydenor.Backend.ContentProvider.Api.Parser
{
    public class GlobalChallengeContentDataParser : IContentDataParser
    {
        /// <summary>
        /// The five types listed here are exactly the arms of the Parse switch. An entity type
        /// added to one list but not the other would pass CanParse and then throw in Parse, or the
        /// reverse.
        /// </summary>
        public bool CanParse(ContentEntityType entityType)
        {
            return entityType is ContentEntityType.GlobalChallenge
                or ContentEntityType.GlobalChallengeLeaderboard
                or ContentEntityType.GlobalChallengeProgress
                or ContentEntityType.GlobalChallengeSpecialReward
                or ContentEntityType.GlobalChallengeStage;
        }

        /// <summary>
        /// The entity type alone chooses the private method. The container type is checked only
        /// inside that method, so a bad container is reported as a container error, not an entity
        /// error.
        /// </summary>
        public object Parse(JsonElement dataJson, ContentEntityType entityType, ContentDataContainerType containerType, JsonSerializerOptions options)
        {
            return entityType switch
            {
                ContentEntityType.GlobalChallenge => ParseGlobalChallenge(dataJson, containerType, options),
                ContentEntityType.GlobalChallengeLeaderboard => ParseGlobalChallengeLeaderboard(dataJson, containerType, options),
                ContentEntityType.GlobalChallengeProgress => ParseGlobalChallengeProgress(dataJson, containerType, options),
                ContentEntityType.GlobalChallengeSpecialReward => ParseGlobalChallengeSpecialReward(dataJson, containerType, options),
                ContentEntityType.GlobalChallengeStage => ParseGlobalChallengeStage(dataJson, containerType, options),
                
                _ => throw new ContentEntityTypeNotSupportedException(entityType.ToString())
            };
        }

        private object ParseGlobalChallenge(JsonElement dataJson, ContentDataContainerType containerType, JsonSerializerOptions options)
        {
            // This is the only global challenge entity with more than one container. For example,
            // GlobalChallenge with ButtonsViewModel gives
            // GlobalChallengeButtonsViewModelContractData, while a RouteProfileViewModel container
            // throws.
            return containerType switch
            {
                ContentDataContainerType.TileViewModel => JsonSerializer.Deserialize<GlobalChallengeTileViewModelContractData>(dataJson, options),
                ContentDataContainerType.HeaderViewModel => JsonSerializer.Deserialize<GlobalChallengeHeaderViewModelContractData>(dataJson, options),
                ContentDataContainerType.ButtonsViewModel => JsonSerializer.Deserialize<GlobalChallengeButtonsViewModelContractData>(dataJson, options),
                
                _ => throw new ContentDataContainerTypeNotSupportedException(containerType.ToString())
            };
        }
        
        private object ParseGlobalChallengeLeaderboard(JsonElement dataJson, ContentDataContainerType containerType, JsonSerializerOptions options)
        {
            // The TileViewModel container yields GlobalChallengeLeaderboardViewModelContractData.
            // The contract name carries no Tile part, but tile is the only container that reaches
            // it.
            return containerType switch
            {
                ContentDataContainerType.TileViewModel => JsonSerializer.Deserialize<GlobalChallengeLeaderboardViewModelContractData>(dataJson, options),
                
                _ => throw new ContentDataContainerTypeNotSupportedException(containerType.ToString())
            };
        }
        
        private object ParseGlobalChallengeProgress(JsonElement dataJson, ContentDataContainerType containerType, JsonSerializerOptions options)
        {
            // Progress data is read only under TileViewModel, into
            // GlobalChallengeProgressViewModelContractData. Any other container throws.
            return containerType switch
            {
                ContentDataContainerType.TileViewModel => JsonSerializer.Deserialize<GlobalChallengeProgressViewModelContractData>(dataJson, options),
                
                _ => throw new ContentDataContainerTypeNotSupportedException(containerType.ToString())
            };
        }

        private object ParseGlobalChallengeSpecialReward(JsonElement dataJson, ContentDataContainerType containerType, JsonSerializerOptions options)
        {
            // Special reward data is read only under TileViewModel. A header or buttons container
            // throws ContentDataContainerTypeNotSupportedException.
            return containerType switch
            {
                ContentDataContainerType.TileViewModel => JsonSerializer.Deserialize<GlobalChallengeSpecialRewardViewModelContractData>(dataJson, options),
                
                _ => throw new ContentDataContainerTypeNotSupportedException(containerType.ToString())
            };
        }
        
        private object ParseGlobalChallengeStage(JsonElement dataJson, ContentDataContainerType containerType, JsonSerializerOptions options)
        {
            // A stage supports only its tile contract. Other containers are rejected rather than
            // deserialized into some other stage shape.
            return containerType switch
            {
                ContentDataContainerType.TileViewModel => JsonSerializer.Deserialize<GlobalChallengeStageTileViewModelContractData>(dataJson, options),
                
                _ => throw new ContentDataContainerTypeNotSupportedException(containerType.ToString())
            };
        }
    }
}
