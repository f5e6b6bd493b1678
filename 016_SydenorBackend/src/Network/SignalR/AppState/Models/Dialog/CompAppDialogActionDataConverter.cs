/*
 * Reads a client's dialog action message into a typed model. The type and action strings are
 * parsed case-insensitively into enums, and the optional data object is deserialized into the
 * action payload class for that dialog type. Writing is not supported.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Models.IncomingAction;

namespace Sydenor.Backend.Network.SignalR.AppState.Models.Dialog
{
    public class CompAppDialogActionDataConverter : JsonConverter<CompAppDialogActionData>
    {
        public override bool CanConvert(Type objectType) => objectType == typeof(CompAppDialogActionData);

        public override CompAppDialogActionData Read(
            ref Utf8JsonReader reader,
            Type typeToConvert,
            JsonSerializerOptions options
        )
        {
            using JsonDocument document = JsonDocument.ParseValue(ref reader);
            JsonElement root = document.RootElement;

            string typeRaw = root.GetProperty("type").GetString() ?? string.Empty;
            // An unparsable type fails the whole read with JsonException instead of falling back
            // to a default dialog.
            if (!Enum.TryParse(typeRaw, true, out AppTrainingSessionDialogType type))
            {
                throw new JsonException("Unknown dialog type: " + typeRaw);
            }

            string actionRaw = root.GetProperty("action").GetString() ?? string.Empty;
            // The action gets the same check; both type and action are required, since GetProperty
            // throws when either is missing.
            if (!Enum.TryParse(actionRaw, true, out CompAppDialogActionType action))
            {
                throw new JsonException("Unknown dialog action: " + actionRaw);
            }

            IDialogActionData? data = null;
            // Data stays null when it is missing or not an object, such as JSON null or an array.
            if (root.TryGetProperty("data", out JsonElement dataJson) && dataJson.ValueKind == JsonValueKind.Object)
            {
                data = Deserialize(dataJson, type, options);
            }

            return new CompAppDialogActionData
            {
                Type = type,
                Action = action,
                Data = data
            };
        }

        static IDialogActionData? Deserialize(
            JsonElement dataJson,
            AppTrainingSessionDialogType type,
            JsonSerializerOptions options
        )
        {
            // Only three dialog types carry action data; any other type yields null even when a
            // data object was sent.
            return type switch
            {
                AppTrainingSessionDialogType.RatePerceivedEffortDialog =>
                    JsonSerializer.Deserialize<RatePerceivedEffortDialogActionData>(dataJson, options),

                AppTrainingSessionDialogType.RideNextDialog =>
                    JsonSerializer.Deserialize<RideNextDialogActionData>(dataJson, options),

                AppTrainingSessionDialogType.Generic =>
                    JsonSerializer.Deserialize<GenericDialogActionData>(dataJson, options),

                _ => null
            };
        }

        public override void Write(
            Utf8JsonWriter writer,
            CompAppDialogActionData value,
            JsonSerializerOptions options
        )
        {
            throw new InvalidOperationException("This converter is read-only.");
        }
    }
}
