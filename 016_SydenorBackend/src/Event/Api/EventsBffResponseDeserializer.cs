/*
 * Reads a JSON object that holds an integer "eventType" and a "data" object, and builds an
 * EventDetailContractDataWrapper from it. Read parses the current value into a JsonDocument and
 * passes the root element to ParseEventDetailData. ParseEventDetailData checks the type id and
 * picks the concrete contract class to deserialize "data" into. Read then wraps the result
 * together with the data's own Type. The converter only reads: writing throws.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using SoldeTia.Bff.Model.Response;

namespace Sydenor.Backend.Event.Api
{
    public class EventsBffResponseDeserializer :
        JsonConverter<EventDetailContractDataWrapper>
    {
        /// <summary>
        /// Only the exact wrapper type matches, so types derived from the wrapper are not handled
        /// by this converter.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(EventDetailContractDataWrapper);
        }

        public override EventDetailContractDataWrapper Read(
            ref Utf8JsonReader reader,
            Type typeToConvert,
            JsonSerializerOptions options)
        {
            // ParseValue consumes the whole current JSON value, which leaves the reader past the
            // object as a converter's Read must.
            var parsedObject = JsonDocument.ParseValue(ref reader).RootElement;

            var eventDetailData = ParseEventDetailData(parsedObject, options);

            // The wrapper's EventType is copied from the deserialized data's Type property, not
            // from the outer "eventType" number.
            return new EventDetailContractDataWrapper
                { EventType = eventDetailData.Type, Data = eventDetailData };
        }

        private static EventDetailContractData ParseEventDetailData(JsonElement parsedObject,
            JsonSerializerOptions options)
        {
            // Map the event type id to a known type or else fail fast
            var eventTypeId = parsedObject.GetProperty("eventType").GetInt32();

            // A missing "eventType" makes GetProperty throw, and a non-numeric one makes GetInt32
            // throw. A number that is not declared in EventType is rejected here, before "data" is
            // read.
            if (!Enum.IsDefined(typeof(EventType), eventTypeId))
            {
                throw new ArgumentOutOfRangeException("contentType",
                    $"Unknown type of event: {eventTypeId}!");
            }

            // Get the data json element of this event and parse it according to its event type
            var eventDataJson = parsedObject.GetProperty("data");

            EventDetailContractData eventDetailData;

            switch (eventTypeId)
            {
                // Race data is read as the base contract class. GroupRide data is read as
                // EventGroupRideDetailContractData but returned as the base type, so callers must
                // downcast to reach its extra fields.
                case (int)EventType.Race:
                    eventDetailData = 
                        JsonSerializer.Deserialize<EventDetailContractData>(eventDataJson, options);
                    break;
                case (int)EventType.GroupRide:
                    eventDetailData = 
                        JsonSerializer.Deserialize<EventGroupRideDetailContractData>(eventDataJson, options);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(eventDataJson),
                        $"Unknown event type: {eventDataJson}!");
            }

            return eventDetailData;
        }

        public override void Write(Utf8JsonWriter writer, EventDetailContractDataWrapper value, JsonSerializerOptions options)
        {
            throw new InvalidOperationException("This converter is read-only.");
        }
    }
}
