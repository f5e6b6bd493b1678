/*
 * Converts training-session dialog payloads between JSON and model objects. Read parses the object
 * and maps the type string to the dialog enum, then Deserialize picks the concrete data class for
 * that type. An unrecognized type is logged and yields a None dialog without data. Write emits the
 * same type-and-data shape back.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using PeldaRia.Logging;
using PeldaRia.Utils;

namespace Sydenor.Backend.Network.SignalR.AppState.Models.Dialog
{
    public class AppTrainingSessionDialogDataConverter : JsonConverter<AppTrainingSessionDialogData>
    {
        static readonly NLog.ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Matches only this exact type, not subclasses.
        /// </summary>
        public override bool CanConvert(Type objectType) => objectType == typeof(AppTrainingSessionDialogData);

        public override AppTrainingSessionDialogData Read(
            ref Utf8JsonReader reader,
            Type typeToConvert,
            JsonSerializerOptions options
        )
        {
            JsonElement root = JsonDocument.ParseValue(ref reader).RootElement;
            // GetProperty throws when type is absent, and a JSON null is passed on as the empty
            // string.
            string typeRaw = root.GetProperty("type").GetString() ?? string.Empty;
            if (EnumUtils<AppTrainingSessionDialogType>.TryConvert(typeRaw, out AppTrainingSessionDialogType type, true, false))
            {
                // For a recognized type, data must be present or GetProperty throws; a type with
                // no case in Deserialize leaves Data null.
                IDialogData? data = Deserialize(root.GetProperty("data"), type, options);
                return new AppTrainingSessionDialogData
                {
                    Type = type,
                    Data = data
                };
            }

            Log.Warn("Unknown content type: {Type}", typeRaw);
            return new AppTrainingSessionDialogData
            {
                Type = AppTrainingSessionDialogType.None
            };
        }

        static IDialogData? Deserialize(
            JsonElement dataJson,
            AppTrainingSessionDialogType type,
            JsonSerializerOptions options
        )
        {
            // Both rating dialogs share RatingDialogData, so their payloads have the same shape
            // and only Type tells them apart.
            return type switch
            {
                AppTrainingSessionDialogType.ConfirmSkipSegment =>
                    JsonSerializer.Deserialize<ConfirmSkipSegmentDialogData>(dataJson, options),

                AppTrainingSessionDialogType.Generic =>
                    JsonSerializer.Deserialize<GenericDialogData>(dataJson, options),

                AppTrainingSessionDialogType.NewFtpDialog =>
                    JsonSerializer.Deserialize<NewFtpDialogData>(dataJson, options),

                AppTrainingSessionDialogType.PersonalRecordDialog =>
                    JsonSerializer.Deserialize<PersonalRecordDialogData>(dataJson, options),

                AppTrainingSessionDialogType.RatePerceivedEffortDialog =>
                    JsonSerializer.Deserialize<RatePerceivedEffortDialogData>(dataJson, options),

                AppTrainingSessionDialogType.RateRouteDialog =>
                    JsonSerializer.Deserialize<RatingDialogData>(dataJson, options),

                AppTrainingSessionDialogType.RateWorkoutDialog =>
                    JsonSerializer.Deserialize<RatingDialogData>(dataJson, options),

                AppTrainingSessionDialogType.RideNextDialog =>
                    JsonSerializer.Deserialize<RideNextDialogData>(dataJson, options),

                _ => null
            };
        }

        public override void Write(
            Utf8JsonWriter writer,
            AppTrainingSessionDialogData value,
            JsonSerializerOptions options
        )
        {
            writer.WriteStartObject();
            writer.WritePropertyName("type");
            // The enum goes through the serializer options, so its JSON form follows whatever enum
            // converter those options carry.
            JsonSerializer.Serialize(writer, value.Type, options);
            writer.WritePropertyName("data");
            // Serializing with the runtime type writes the concrete class's properties rather than
            // only the interface's; null data falls back to object and writes JSON null.
            JsonSerializer.Serialize(writer, value.Data, value.Data?.GetType() ?? typeof(object), options);
            writer.WriteEndObject();
        }
    }
}
