/*
 * Maps each supported pair of achievement entity type and container type to its contract class and
 * deserializes the data element into it with the given options. CanParse and Parse accept the same
 * three entity types, and the content deserializer asks CanParse before it calls Parse.
 */
using System.Text.Json;
using SoldeTia.Bff.Model.Content;
using SoldeTia.Bff.Model.Content.Response.Achievement;
using Sydenor.Backend.ContentProvider.Exceptions;

namespace Sydenor.Backend.ContentProvider.Api.Parser
{
    /// <summary>
    /// Parser for achievement entities: an achievement's header and tile, a reward tile and the
    /// achievements screen header.
    /// </summary>
    public class AchievementContentDataParser : IContentDataParser
    {
        public bool CanParse(ContentEntityType entityType)
        {
            return entityType is ContentEntityType.Achievement
                or ContentEntityType.AchievementReward
                or ContentEntityType.Achievements;
        }

        public object Parse(JsonElement dataJson, ContentEntityType entityType, ContentDataContainerType containerType,
            JsonSerializerOptions options)
        {
            // Arms are tried top down. A supported entity with an unlisted container type, for
            // example AchievementReward with a Header container, reaches the fifth arm, whose
            // exception names the container type. Only an entity type outside the three reaches
            // the last arm, which names the entity type.
            return (entityType, containerType) switch
            {
                (ContentEntityType.Achievement, ContentDataContainerType.Header) =>
                    dataJson.Deserialize<AchievementHeaderViewModelContractData>(options),
                (ContentEntityType.Achievement, ContentDataContainerType.Tile) =>
                    dataJson.Deserialize<AchievementTileViewModelContractData>(options),
                (ContentEntityType.AchievementReward, ContentDataContainerType.Tile) =>
                    dataJson.Deserialize<AchievementRewardTileViewModelContractData>(options),
                (ContentEntityType.Achievements, ContentDataContainerType.Header) =>
                    dataJson.Deserialize<AchievementsScreenHeaderViewModelContractData>(options),
                (ContentEntityType.Achievement or ContentEntityType.AchievementReward or ContentEntityType.Achievements, _) =>
                    throw new ContentDataContainerTypeNotSupportedException(containerType.ToString()),
                _ => throw new ContentEntityTypeNotSupportedException(entityType.ToString())
            };
        }
    }
}
