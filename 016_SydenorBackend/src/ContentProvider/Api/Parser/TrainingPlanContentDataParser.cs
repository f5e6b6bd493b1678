/*
 * Deserializes training plan content. Both CanParse and Parse accept only the TrainingPlan entity
 * type, and the container type then selects header, buttons or tile contract data, while any other
 * container throws.
 */
using System.Text.Json;
using SoldeTia.Bff.Model.Content;
using SoldeTia.Bff.Model.Content.Response.TrainingPlan;
using Sydenor.Backend.ContentProvider.Exceptions;

namespace Sydenor.Backend.ContentProvider.Api.Parser
{
    public class TrainingPlanContentDataParser : IContentDataParser
    {
        public bool CanParse(ContentEntityType entityType)
        {
            return entityType == ContentEntityType.TrainingPlan;
        }

        public object Parse(
            JsonElement dataJson,
            ContentEntityType entityType,
            ContentDataContainerType containerType,
            JsonSerializerOptions options)
        {
            // The single accepted entity type is checked directly instead of with a switch.
            if (entityType == ContentEntityType.TrainingPlan)
            {
                return ParseTrainingPlan(dataJson, containerType, options);
            }

            // Any other entity type, the same ones CanParse rejects, ends here.
            throw new ContentEntityTypeNotSupportedException(entityType.ToString());
        }

        private object ParseTrainingPlan(JsonElement dataJson, ContentDataContainerType containerType, JsonSerializerOptions options)
        {
            // Table, Chart and the remaining containers have no training plan model, so they reach
            // the default and throw.
            switch (containerType)
            {
                case ContentDataContainerType.Header:
                    return dataJson.Deserialize<TrainingPlanHeaderViewModelContractData>(options);

                case ContentDataContainerType.Buttons:
                    return dataJson.Deserialize<TrainingPlanButtonsViewModelContractData>(options);

                case ContentDataContainerType.Tile:
                    return dataJson.Deserialize<TrainingPlanTileViewModelContractData>(options);

                default:
                    throw new ContentDataContainerTypeNotSupportedException(containerType.ToString());
            }
        }
    }
}
