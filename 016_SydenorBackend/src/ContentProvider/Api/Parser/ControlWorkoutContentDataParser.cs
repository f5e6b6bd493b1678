/*
 * Turns the JSON data of slope and power control workouts into typed contract objects. Parse picks
 * a private method by entity type, and that method picks the contract type by container type. The
 * two workout kinds have separate header and button contracts but share one tile contract. Any
 * pair not listed throws.
 */
using System.Text.Json;
using SoldeTia.Bff.Model.Content;
using SoldeTia.Bff.Model.Content.Response.ControlWorkout;
using Sydenor.Backend.ContentProvider.Exceptions;

namespace Sydenor.Backend.ContentProvider.Api.Parser
{
    public class ControlWorkoutContentDataParser: IContentDataParser
    {
        /// <summary>
        /// True for SlopeControlWorkout and PowerControlWorkout only. These are the two types that
        /// the Parse switch handles.
        /// </summary>
        public bool CanParse(ContentEntityType entityType)
        {
            return entityType is ContentEntityType.SlopeControlWorkout or ContentEntityType.PowerControlWorkout;
        }

        /// <summary>
        /// Unknown entity types fall to the default arm and throw with the enum name. No null is
        /// returned for them.
        /// </summary>
        public object Parse(JsonElement dataJson, ContentEntityType entityType, ContentDataContainerType containerType, JsonSerializerOptions options)
        {
            return entityType switch
            {
                ContentEntityType.SlopeControlWorkout => ParseSlopeControlWorkout(dataJson, containerType, options),
                ContentEntityType.PowerControlWorkout => ParsePowerControlWorkout(dataJson, containerType, options),
                
                _ => throw new ContentEntityTypeNotSupportedException(entityType.ToString())
            };
        }
        
        private object ParseSlopeControlWorkout(JsonElement dataJson, ContentDataContainerType containerType, JsonSerializerOptions options)
        {
            // For a slope workout, HeaderViewModel gives
            // SlopeControlWorkoutHeaderViewModelContractData. TileViewModel gives the shared
            // ControlWorkoutTileViewModelContractData, so a change to that contract affects both
            // workout kinds.
            return containerType switch
            {
                ContentDataContainerType.HeaderViewModel => JsonSerializer.Deserialize<SlopeControlWorkoutHeaderViewModelContractData>(dataJson, options),
                ContentDataContainerType.ButtonsViewModel => JsonSerializer.Deserialize<SlopeControlWorkoutButtonsViewModelContractData>(dataJson, options),
                ContentDataContainerType.TileViewModel => JsonSerializer.Deserialize<ControlWorkoutTileViewModelContractData>(dataJson, options),
                
                _ => throw new ContentDataContainerTypeNotSupportedException(containerType.ToString())
            };
        }
        
        private object ParsePowerControlWorkout(JsonElement dataJson, ContentDataContainerType containerType, JsonSerializerOptions options)
        {
            // This mirrors the slope method: header and buttons map to power-specific contracts
            // and the tile maps to the shared ControlWorkoutTileViewModelContractData. Any
            // container outside these three throws ContentDataContainerTypeNotSupportedException.
            return containerType switch
            {
                ContentDataContainerType.HeaderViewModel => JsonSerializer.Deserialize<PowerControlWorkoutHeaderViewModelContractData>(dataJson, options),
                ContentDataContainerType.ButtonsViewModel => JsonSerializer.Deserialize<PowerControlWorkoutButtonsViewModelContractData>(dataJson, options),
                ContentDataContainerType.TileViewModel => JsonSerializer.Deserialize<ControlWorkoutTileViewModelContractData>(dataJson, options),
                
                _ => throw new ContentDataContainerTypeNotSupportedException(containerType.ToString())
            };
        }
    }
}
