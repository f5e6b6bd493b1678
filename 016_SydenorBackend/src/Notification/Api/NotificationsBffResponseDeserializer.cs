/*
 * Reads a notification contract from JSON and swaps the untyped custom payloads for typed objects,
 * based on the notification type. Read parses the incoming value into a JsonObject and runs
 * default deserialization with a copy of the options that no longer holds this converter. It then
 * looks at the raw content.notificationCenter and content.popUp nodes and passes each one to a
 * parser. That parser turns customPayload into NotificationUserStatsTeaserPayload or
 * NotificationEntityCompletedPopUpPayload. Other types keep the payload that default
 * deserialization produced. Writing is not supported.
 */
using System;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Notification.Model.Customizations;

namespace Sydenor.Backend.Notification.Api
{
    public class NotificationsBffResponseDeserializer : JsonConverter<NotificationContractData>
    {
        public override bool CanConvert(Type objectType) => objectType == typeof(NotificationContractData);

        public override NotificationContractData Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // JsonNode.Parse consumes exactly one JSON value from the reader, so a literal null in
            // the stream produces no node and the method returns null.
            var notificationObject = JsonNode.Parse(ref reader)?.AsObject();

            if (notificationObject == null)
            {
                return null;
            }
            
            // The options are copied so the caller's instance is left unchanged. The converter is
            // removed from the copy because deserializing NotificationContractData with it still
            // registered would call Read again and recurse without end.
            var optionsWithoutCurrentConverter = new JsonSerializerOptions(options);
            optionsWithoutCurrentConverter.Converters.Remove(this);
            
            var notification = JsonSerializer.Deserialize<NotificationContractData>(notificationObject, optionsWithoutCurrentConverter);
            
            // The raw nodes are looked up by these exact camelCase property names, because
            // JsonObject lookups are case-sensitive by default.
            var contentObject = notificationObject["content"]?.AsObject();
            var notificationCenterNode = contentObject?["notificationCenter"]?.AsObject();
            var popUpNode = contentObject?["popUp"]?.AsObject();
            
            // A payload is replaced only when both the typed section and its raw node exist, so a
            // missing section never gets a payload.
            if (notification?.Content?.NotificationCenter != null && notificationCenterNode != null)
            {
                notification.Content.NotificationCenter.CustomPayload = ParseNotificationCenterContent(notificationCenterNode, notification, optionsWithoutCurrentConverter);
            }

            if (notification?.Content?.PopUp != null && popUpNode != null)
            {
                notification.Content.PopUp.CustomPayload = ParsePopUpContent(popUpNode, notification, optionsWithoutCurrentConverter);
            }

            return notification;
        }
        
        /// <summary>
        /// Returns null when customPayload is absent or JSON null. Only EntityCompleted gets a
        /// typed payload; for any other type the value already on the contract is returned, so the
        /// assignment in Read leaves it unchanged.
        /// </summary>
        private static object ParsePopUpContent(JsonNode popUpNode, NotificationContractData notification, JsonSerializerOptions options)
        {
            var payloadNode = popUpNode["customPayload"];
            
            if (payloadNode == null)
            {
                return null;
            }
            
            object deserializedPayload;

            if (notification.Type == NotificationTypeContractData.EntityCompleted)
            {
                deserializedPayload = JsonSerializer.Deserialize<NotificationEntityCompletedPopUpPayload>(payloadNode, options);
            }
            else
            {
                deserializedPayload = notification.Content.PopUp.CustomPayload;
            }

            return deserializedPayload;
        }

        /// <summary>
        /// Mirrors ParsePopUpContent for the notification-center section, giving a typed payload
        /// only to UserStatsOverview notifications.
        /// </summary>
        private static object ParseNotificationCenterContent(JsonNode notificationCenterNode, NotificationContractData notification, JsonSerializerOptions options)
        {
            var payloadNode = notificationCenterNode["customPayload"];
            
            if (payloadNode == null)
            {
                return null;
            }
            
            object deserializedPayload;
            
            if (notification.Type == NotificationTypeContractData.UserStatsOverview)
            {
                var payload = JsonSerializer.Deserialize<NotificationUserStatsTeaserPayload>(payloadNode, options);
                deserializedPayload = payload;
            }
            else
            {
                deserializedPayload = notification.Content.NotificationCenter.CustomPayload;
            }
    
            return deserializedPayload;
        }
        
        
        /// <summary>
        /// Any attempt to serialize through this converter throws, so it can only be used for
        /// reading.
        /// </summary>
        public override void Write(Utf8JsonWriter writer, NotificationContractData value, JsonSerializerOptions options)
        {
            throw new InvalidOperationException("This converter is read-only.");
        }
    }
}
