/*
 * Deserializes the JSON data of a QuestLog content entity, under its TileViewModel container, into
 * a list of quest contracts. Other entity types and containers throw the matching not-supported
 * exception.
 */
using System.Collections.Generic;
using System.Text.Json;
using SoldeTia.Bff.Model.Content;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.ContentProvider.Exceptions;

namespace Sydenor.Backend.ContentProvider.Api.Parser
{
    public class QuestLogContentDataParser : IContentDataParser
    {
        public bool CanParse(ContentEntityType entityType)
        {
            return entityType is ContentEntityType.QuestLog;
        }

        /// <summary>
        /// The entity switch repeats CanParse, so a non-QuestLog type throws here rather than
        /// returning null.
        /// </summary>
        public object Parse(JsonElement dataJson, ContentEntityType entityType, ContentDataContainerType containerType, JsonSerializerOptions options)
        {
            return entityType switch
            {
                ContentEntityType.QuestLog => ParseQuestLog(dataJson, containerType, options),
                
                _ => throw new ContentEntityTypeNotSupportedException(entityType.ToString())
            };
        }

        private object ParseQuestLog(JsonElement dataJson, ContentDataContainerType containerType, JsonSerializerOptions options)
        {
            // Unlike the other parsers, the tile data is a JSON array and is read into
            // List<QuestContractData>. A JSON object here makes JsonSerializer throw, and a JSON
            // null literal comes back as a null list, not an empty one.
            return containerType switch
            {
                ContentDataContainerType.TileViewModel => JsonSerializer.Deserialize<List<QuestContractData>>(dataJson, options),
                
                _ => throw new ContentDataContainerTypeNotSupportedException(containerType.ToString())
            };
        }
    }
}
