/*
 * Turns the JSON data of world events and world event invitations into typed contract objects,
 * choosing by entity type and then by container type. Both entity types accept the same four
 * containers: tile, header, route profile and buttons. They share the header and route profile
 * contracts and differ only in the tile and button contracts. Any other combination throws a
 * not-supported exception.
 */
using System.Text.Json;
using SoldeTia.Bff.Model.Content;
using SoldeTia.Bff.Model.Content.Response.Event;
using SoldeTia.Bff.Model.Content.Response.Route;
using Sydenor.Backend.ContentProvider.Exceptions;

namespace Sydenor.Backend.ContentProvider.Api.Parser
{
    public class EventContentDataParser : IContentDataParser
    {
        /// <summary>
        /// True only for WorldEvent and WorldEventInvitation. These match the two arms of Parse.
        /// </summary>
        public bool CanParse(ContentEntityType entityType)
        {
            return entityType is ContentEntityType.WorldEvent or ContentEntityType.WorldEventInvitation;
        }

        /// <summary>
        /// Parse does not rely on CanParse being called first. Other entity types throw
        /// ContentEntityTypeNotSupportedException with the enum name.
        /// </summary>
        public object Parse(JsonElement dataJson, ContentEntityType entityType, ContentDataContainerType containerType, JsonSerializerOptions options)
        {
            return entityType switch
            {
                ContentEntityType.WorldEvent => ParseEvent(dataJson, containerType, options),
                ContentEntityType.WorldEventInvitation => ParseEventInvitation(dataJson, containerType, options),
                
                _ => throw new ContentEntityTypeNotSupportedException(entityType.ToString())
            };
        }

        private object ParseEvent(JsonElement dataJson, ContentDataContainerType containerType,
            JsonSerializerOptions options)
        {
            // RouteProfileViewModel maps to the route contract from the Route namespace and not to
            // an event type, so the same JSON shape is expected as for the invitation branch. For
            // example, WorldEvent with ButtonsViewModel gives EventButtonsViewModelContractData.
            return containerType switch
            {
                ContentDataContainerType.TileViewModel => JsonSerializer.Deserialize<EventTileViewModelContractData>(
                    dataJson, options),
                ContentDataContainerType.HeaderViewModel => JsonSerializer.Deserialize<EventHeaderViewModelContractData>(
                    dataJson, options),
                ContentDataContainerType.RouteProfileViewModel => JsonSerializer
                    .Deserialize<RouteProfileViewModelContractData>(dataJson, options),
                ContentDataContainerType.ButtonsViewModel => JsonSerializer.Deserialize<EventButtonsViewModelContractData>(
                    dataJson, options),

                _ => throw new ContentDataContainerTypeNotSupportedException(containerType.ToString())
            };
        }
        
        private object ParseEventInvitation(JsonElement dataJson, ContentDataContainerType containerType,
            JsonSerializerOptions options)
        {
            // Header and route profile use the same contracts as a plain event. Tile and buttons
            // use the invitation-specific types, so WorldEventInvitation with ButtonsViewModel
            // gives EventInvitationButtonsViewModelContractData. Any container outside these four
            // throws.
            return containerType switch
            {
                ContentDataContainerType.TileViewModel => JsonSerializer
                    .Deserialize<EventInvitationTileViewModelContractData>(
                        dataJson, options),
                ContentDataContainerType.HeaderViewModel => JsonSerializer.Deserialize<EventHeaderViewModelContractData>(
                    dataJson, options),
                ContentDataContainerType.RouteProfileViewModel => JsonSerializer
                    .Deserialize<RouteProfileViewModelContractData>(dataJson, options),
                ContentDataContainerType.ButtonsViewModel => JsonSerializer
                    .Deserialize<EventInvitationButtonsViewModelContractData>(
                        dataJson, options),

                _ => throw new ContentDataContainerTypeNotSupportedException(containerType.ToString())
            };
        }
    }
}
