/*
 * Picks the concrete container class for a JSON value by looking at its property names, then hands
 * the value to the standard serializer with the same options, so converters registered there still
 * apply to its parts. Writing is not supported.
 */
using System;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using SoldeTia.Bff.Model.Content;

namespace Sydenor.Backend.ContentProvider.Api
{
    /// <summary>
    /// Reads a content container, whose contract is an interface: an object with child
    /// "containers" or a "compositeContainerType" is a composite container, any other a data
    /// container.
    /// </summary>
    public class ContentProviderBffResponseDeserializer : JsonConverter<IContentContainerContractData>
    {
        public override IContentContainerContractData Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            if (reader.TokenType == JsonTokenType.Null)
            {
                return null;
            }

            var element = JsonDocument.ParseValue(ref reader).RootElement;
            // Names match case-insensitively; for example {"containers":[...]} or
            // {"CompositeContainerType":...} counts as composite, and a non-object value is taken
            // as a data container.
            var isComposite = element.ValueKind == JsonValueKind.Object && element.EnumerateObject().Any(p =>
                string.Equals(p.Name, nameof(ContentCompositeContainerContractData.Containers), StringComparison.OrdinalIgnoreCase) ||
                string.Equals(p.Name, nameof(ContentCompositeContainerContractData.CompositeContainerType), StringComparison.OrdinalIgnoreCase));

            return isComposite
                ? element.Deserialize<ContentCompositeContainerContractData>(options)
                : element.Deserialize<ContentDataContainerContractData>(options);
        }

        public override void Write(Utf8JsonWriter writer, IContentContainerContractData value, JsonSerializerOptions options)
        {
            throw new InvalidOperationException("This converter is read-only.");
        }
    }
}
