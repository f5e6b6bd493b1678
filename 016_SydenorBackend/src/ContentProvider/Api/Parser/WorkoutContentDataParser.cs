/*
 * Deserializes workout and workout collection content. Parse branches on the entity type and then
 * the container type. A workout supports five containers with data models plus WorkoutUpload,
 * while a collection supports only the tile container. WorkoutUpload returns null on purpose, so a
 * null result here can mean a container with no payload and not only a JSON null literal. Every
 * other combination throws a not-supported exception.
 */
using System.Text.Json;
using SoldeTia.Bff.Model.Content;
using SoldeTia.Bff.Model.Content.Response.Workout;
using SoldeTia.Bff.Model.Content.Response.Workout.Collection;
using Sydenor.Backend.ContentProvider.Exceptions;

namespace Sydenor.Backend.ContentProvider.Api.Parser
{
    public class WorkoutContentDataParser : IContentDataParser
    {
        public bool CanParse(ContentEntityType entityType)
        {
            // Must match the cases in Parse, or an accepted type would throw at its default.
            return entityType == ContentEntityType.Workout ||
                   entityType == ContentEntityType.WorkoutCollectionList;
        }

        public object Parse(
            JsonElement dataJson,
            ContentEntityType entityType,
            ContentDataContainerType containerType,
            JsonSerializerOptions options)
        {
            switch (entityType)
            {
                case ContentEntityType.Workout:
                    return ParseWorkout(dataJson, containerType, options);

                case ContentEntityType.WorkoutCollectionList:
                    return ParseWorkoutCollection(dataJson, containerType, options);

                default:
                    throw new ContentEntityTypeNotSupportedException(entityType.ToString());
            }
        }

        /// <summary>
        /// A collection with any container except Tile, such as Header, throws.
        /// </summary>
        private object ParseWorkoutCollection(JsonElement dataJson, ContentDataContainerType containerType, JsonSerializerOptions options)
        {
            if (containerType != ContentDataContainerType.Tile)
            {
                throw new ContentDataContainerTypeNotSupportedException(containerType.ToString());
            }

            return dataJson.Deserialize<WorkoutCollectionTileViewModelContractData>(options);
        }

        private object ParseWorkout(JsonElement dataJson, ContentDataContainerType containerType, JsonSerializerOptions options)
        {
            // The case list covers five containers with data models plus WorkoutUpload; any other
            // container type throws.
            switch (containerType)
            {
                case ContentDataContainerType.Header:
                    return dataJson.Deserialize<WorkoutHeaderViewModelContractData>(options);

                case ContentDataContainerType.Table:
                    return dataJson.Deserialize<WorkoutTableViewModelContractData>(options);

                case ContentDataContainerType.Buttons:
                    return dataJson.Deserialize<WorkoutButtonsViewModelContractData>(options);

                case ContentDataContainerType.Chart:
                    return dataJson.Deserialize<WorkoutChartViewModelContractData>(options);

                case ContentDataContainerType.Tile:
                    return dataJson.Deserialize<WorkoutTileViewModelContractData>(options);

                // The workout upload container carries no data model.
                case ContentDataContainerType.WorkoutUpload:
                    // A null return rather than an exception keeps WorkoutUpload a supported
                    // container; callers cannot tell this null from a deserialized JSON null.
                    return null;

                default:
                    throw new ContentDataContainerTypeNotSupportedException(containerType.ToString());
            }
        }
    }
}
