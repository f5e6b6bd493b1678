/*
 * Deserializes the JSON data of a LongTermChallenge content entity into one contract type for any
 * of six container types, so every view of it reads the same JSON shape. Other entity types and
 * containers throw the matching not-supported exception.
 */
using System.Text.Json;
using SoldeTia.Bff.Model.Content;
using SoldeTia.Bff.Model.Content.Response.LongTermChallenge;
using Sydenor.Backend.ContentProvider.Exceptions;

namespace Sydenor.Backend.ContentProvider.Api.Parser
{
    public class LongTermChallengeContentDataParser : IContentDataParser
    {
        /// <summary>
        /// It uses an equality check where the other parsers use a pattern, but the result is the
        /// same: true for LongTermChallenge only.
        /// </summary>
        public bool CanParse(ContentEntityType entityType)
        {
            return entityType == ContentEntityType.LongTermChallenge;
        }

        /// <summary>
        /// A mismatched entity type throws ContentEntityTypeNotSupportedException with the enum
        /// name. No null is returned for it.
        /// </summary>
        public object Parse(JsonElement dataJson, ContentEntityType entityType, ContentDataContainerType containerType,
            JsonSerializerOptions options)
        {
            return entityType switch
            {
                ContentEntityType.LongTermChallenge => ParseLongTermChallenge(dataJson, containerType, options),
                _ => throw new ContentEntityTypeNotSupportedException(entityType.ToString()),
            };
        }

        private object ParseLongTermChallenge(JsonElement dataJson, ContentDataContainerType containerType,
            JsonSerializerOptions options)
        {
            // Tile, header, buttons, progress, description and rewards all yield
            // LongTermChallengeViewModelContractData, so each view gets the whole contract, not
            // just a slice of it. RouteProfileViewModel and any other container throw.
            return containerType switch
            {
                ContentDataContainerType.TileViewModel or ContentDataContainerType.HeaderViewModel 
                or ContentDataContainerType.ButtonsViewModel
                or ContentDataContainerType.ProgressViewModel or ContentDataContainerType.DescriptionViewModel
                or ContentDataContainerType.RewardsViewModel =>
                    JsonSerializer.Deserialize<LongTermChallengeViewModelContractData>(dataJson, options),
                _ => throw new ContentDataContainerTypeNotSupportedException(containerType.ToString())
            };
        }
    }
}
