/*
 * Turns the JSON data of a challenge or club challenge content entity into a typed contract
 * object, choosing the target type first by entity type and then by container type. Parse hands
 * off to one private method per entity type, and each method maps its container types to a
 * deserialize call that uses the caller's options. Any pair not listed throws.
 */
using System.Text.Json;
using SoldeTia.Bff.Model.Content;
using SoldeTia.Bff.Model.Content.Response.Challenge;
using SoldeTia.Bff.Model.Content.Response.ClubChallenge;
using Sydenor.Backend.ContentProvider.Exceptions;

namespace Sydenor.Backend.ContentProvider.Api.Parser
{
    public class ChallengeContentDataParser : IContentDataParser
    {
        /// <summary>
        /// True only for Challenge and ClubChallenge, which are exactly the entity types that Parse
        /// accepts.
        /// </summary>
        public bool CanParse(ContentEntityType entityType)
        {
            return entityType is ContentEntityType.Challenge or ContentEntityType.ClubChallenge;
        }

        /// <summary>
        /// Parse still works if CanParse was never called: an unhandled entity type reaches the
        /// default arm and throws ContentEntityTypeNotSupportedException with the enum name. The
        /// result is typed as object, so the caller must know or test which contract type it got.
        /// </summary>
        public object Parse(JsonElement dataJson, ContentEntityType entityType, ContentDataContainerType containerType, JsonSerializerOptions options)
        {
            return entityType switch
            {
                ContentEntityType.Challenge => ParseChallenge(dataJson, containerType, options),
                ContentEntityType.ClubChallenge => ParseClubChallenge(dataJson, containerType, options),
                
                _ => throw new ContentEntityTypeNotSupportedException(entityType.ToString())
            };
        }

        private object ParseChallenge(JsonElement dataJson, ContentDataContainerType containerType, JsonSerializerOptions options)
        {
            // For example, Challenge with HeaderViewModel gives
            // ChallengeHeaderViewModelContractData. JSON that doesn't fit the chosen type raises
            // the serializer's own exception, not one of these.
            return containerType switch
            {
                ContentDataContainerType.TileViewModel => JsonSerializer.Deserialize<ChallengeTileViewModelContractData>(dataJson, options),
                ContentDataContainerType.HeaderViewModel => JsonSerializer.Deserialize<ChallengeHeaderViewModelContractData>(dataJson, options),
                ContentDataContainerType.ButtonsViewModel => JsonSerializer.Deserialize<ChallengeButtonsViewModelContractData>(dataJson, options),
                
                _ => throw new ContentDataContainerTypeNotSupportedException(containerType.ToString())
            };
        }
        
        private object ParseClubChallenge(JsonElement dataJson, ContentDataContainerType containerType, JsonSerializerOptions options)
        {
            // Club challenges accept only TileViewModel, so ClubChallenge with HeaderViewModel
            // throws, although Challenge accepts that container.
            return containerType switch
            {
                ContentDataContainerType.TileViewModel => JsonSerializer.Deserialize<ClubChallengeTileViewModelContractData>(dataJson, options),
                
                _ => throw new ContentDataContainerTypeNotSupportedException(containerType.ToString())
            };
        }
    }
}
