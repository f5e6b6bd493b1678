/*
 * Reads a JSON value by parsing it into a document and reading that document twice. First the
 * whole contract goes through the standard serializer with this converter removed. Then its data
 * property, found by a case-insensitive name match, goes to the first parser in a fixed list that
 * claims the contract's entity type. That parser gets the container type and the caller's full
 * options, so contracts nested inside the data can still reach this converter. Writing is not
 * supported.
 */
using System;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using SoldeTia.Bff.Model.Content;
using Sydenor.Backend.ContentProvider.Api.Parser;
using Sydenor.Backend.ContentProvider.Exceptions;

namespace Sydenor.Backend.ContentProvider.Api
{
    /// <summary>
    /// Reads content data (a data container or a bare content item) and turns its untyped "data"
    /// into the contract class that its entity type and container type name, through the parser of
    /// that entity.
    /// </summary>
    public class ContentContractDataBffResponseDeserializer : JsonConverter<ContentContractData>
    {
        /// <summary>
        /// Searched in this order and the first match wins, so if two parsers accept one entity
        /// type, the earlier one decides.
        /// </summary>
        private static readonly IContentDataParser[] Parsers =
        {
            new RouteContentDataParser(),
            new WorkoutContentDataParser(),
            new TrainingPlanContentDataParser(),
            new ControlWorkoutContentDataParser(),
            new EventContentDataParser(),
            new AchievementContentDataParser(),
            new ChallengeContentDataParser(),
            new LongTermChallengeContentDataParser(),
            new RewardContentDataParser(),
            new GlobalChallengeContentDataParser(),
            new FriendContentDataParser(),
            new QuestLogContentDataParser(),
            new WeeklyGoalsContentDataParser(),
            new GarageContentDataParser(),
            new SpecialContentDataParser(),
            new ClubContentDataParser(),
            new CommunityContentDataParser(),
        };

        public override bool CanConvert(Type typeToConvert) => typeof(ContentContractData).IsAssignableFrom(typeToConvert);

        public override ContentContractData Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            if (reader.TokenType == JsonTokenType.Null)
            {
                return null;
            }

            // Reading the value into a document moves the reader past it and lets the same object
            // be read twice.
            var element = JsonDocument.ParseValue(ref reader).RootElement;

            // The contract itself is read without this converter, which would otherwise call
            // itself; its "data" comes out untyped and is replaced below.
            var optionsWithoutCurrentConverter = new JsonSerializerOptions(options);
            optionsWithoutCurrentConverter.Converters.Remove(this);
            var content = (ContentContractData)element.Deserialize(typeToConvert, optionsWithoutCurrentConverter);

            // With no data property, FirstOrDefault yields a default property whose value is
            // Undefined, which the next step treats like an explicit null, leaving Data null
            // without asking any parser.
            var dataJson = element.EnumerateObject()
                .FirstOrDefault(p => string.Equals(p.Name, nameof(ContentContractData.Data), StringComparison.OrdinalIgnoreCase))
                .Value;

            content.Data = dataJson.ValueKind is JsonValueKind.Undefined or JsonValueKind.Null
                ? null
                : ParseData(dataJson, content.EntityType, content.DataContainerType, options);

            return content;
        }

        private static object ParseData(JsonElement dataJson, ContentEntityType entityType, ContentDataContainerType containerType,
            JsonSerializerOptions options)
        {
            var parser = Parsers.FirstOrDefault(p => p.CanParse(entityType));
            if (parser == null)
            {
                // An entity type that no parser claims fails the whole read, with the type's name
                // in the exception.
                throw new ContentEntityTypeNotSupportedException(entityType.ToString());
            }

            return parser.Parse(dataJson, entityType, containerType, options);
        }

        public override void Write(Utf8JsonWriter writer, ContentContractData value, JsonSerializerOptions options)
        {
            throw new InvalidOperationException("This converter is read-only.");
        }
    }
}
