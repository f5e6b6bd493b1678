/*
 * Holds one training activity as a JSON-serializable record: its ids, route and workout choice,
 * timing, distance and elevation totals, per-channel timeseries, pauses, laps, segment passes,
 * sensors and flags such as teleport use. Wire names come from System.Text.Json JsonPropertyName
 * attributes and often differ from the property names, so renaming a property leaves the JSON
 * unchanged, but editing an attribute does not. ActivityDataAdapter reads its user uid and
 * RouteId. The upload operation prunes its timeseries and then serializes it with null values
 * omitted.
 */
using Newtonsoft.Json;
using Sydenor.Backend.Activity.Model.Upload;
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;


namespace Sydenor.Backend.Activity.Model.DataContainer
{
  [Serializable]
  public class ActivityData : IActivityData
  {
    [JsonPropertyName("applicationVersion")]
    public string ApplicationVersion {get; set;}

    /// <summary>
    /// Both Guid ids go through the custom GuidConverter rather than the serializer's built-in Guid
    /// handling. The session id is written as sessionId.
    /// </summary>
    [JsonPropertyName("localId")]
    [System.Text.Json.Serialization.JsonConverter(typeof(PeldaRia.ThirdParty.SystemTextJson.Converters.GuidConverter))]
    public Guid LocalId {get; set;}

    [JsonPropertyName("sessionId")]
    [System.Text.Json.Serialization.JsonConverter(typeof(PeldaRia.ThirdParty.SystemTextJson.Converters.GuidConverter))]
    public Guid TrainingSessionId { get; set; }

    [JsonPropertyName("title")]
    public string Title {get; set;}

    [JsonPropertyName("activityPhase")]
    [System.Text.Json.Serialization.JsonConverter(typeof(PeldaRia.ThirdParty.SystemTextJson.Converters.StringToEnumConverter<ActivityPhase>))]
    public ActivityPhase ActivityPhase { get; set; }

    [JsonPropertyName("activityType")]
    [System.Text.Json.Serialization.JsonConverter(typeof(PeldaRia.ThirdParty.SystemTextJson.Converters.StringToEnumConverter<ActivityTrainingType>))]
    public ActivityTrainingType ActivityType { get; set; }

    /// <summary>
    /// The wire name is drafting. Likewise, bikeWheelsId, distM, elevM and nearbyRiders name the
    /// properties below.
    /// </summary>
    [JsonPropertyName("drafting")]
    public bool DraftingAllowed { get; set; }

    [JsonPropertyName("bikeFrameId")]
    public string BikeFrameId { get; set; }

    [JsonPropertyName("bikeWheelsId")]
    public string BikeWheelSetId { get; set; }

    /// <summary>
    /// This is not nullable, so a missing routeId reads as 0. That is the same value
    /// ActivityDataAdapter returns for an unknown route.
    /// </summary>
    [JsonPropertyName("routeId")]
    public int RouteId { get; set; }

    /// <summary>
    /// The nullable values in this class are dropped from the upload JSON when null, because that
    /// serialization ignores nulls.
    /// </summary>
    [JsonPropertyName("workoutId")]
    public int? WorkoutId { get; set; }

    [JsonPropertyName("workoutFtpTestResult")]
    public ActivityWorkoutFtpTestResultData FtpTestResult { get; set; }

    [JsonPropertyName("eventId")]
    public string EventId { get; set; }

    [JsonPropertyName("eventSessionId")]
    public string EventSessionId { get; set; }

    [JsonPropertyName("startUTC")]
    public DateTime StartTimeUtc { get; set; }

    [JsonPropertyName("hourOffset")]
    public int HourOffset { get; set; }

    [JsonPropertyName("elapsedTimeSec")]
    public double ElapsedTimeInSeconds { get; set; }

    [JsonPropertyName("movingTimeSec")]
    public double MovingTimeInSeconds { get; set; }

    [JsonPropertyName("routeEstimatedTimeSec")]
    public int? RouteEstimatedTimeInSeconds { get; set; }

    [JsonPropertyName( "raceTime" )]
    public double? RaceTime { get; set; }  // time to complete route

    [JsonPropertyName("distM")]
    public double ElapsedDistanceInMeters { get; set; }

    [JsonPropertyName( "routeCompletionPercentage" )]
    public double? RouteCompletionPercentage { get; set; }

    [JsonPropertyName("elevM")]
    public double ElevationGainInMetres { get; set; }

    [JsonPropertyName("user")]
    public ActivityUserUploadData User { get; set; }

    [JsonPropertyName("careerInfo")]
    public ActivityCareerInfoData CareerInfo { get; set; }

    /// <summary>
    /// Keys are strings. Before upload, a numeric key that matches no SydenorAttribute value, or
    /// matches None, is removed. Non-numeric keys are kept.
    /// </summary>
    [JsonPropertyName("timeseries")]
    public Dictionary<string, List<double>> Timeseries { get; set; }

    [JsonPropertyName("lastPositionMeters")]
    public double? LastRoutePositionMeters { get; set; }

    [JsonPropertyName("pauses")]
    public List<ActivityPausesUploadData> Pauses { get; set; }

    [JsonPropertyName("laps")]
    public List<ActivityLapUploadData> Laps { get; set; }

    [JsonPropertyName( "nearbyRiders" )]
    public List<string> FlyByRiders { get; set; }

    /// <summary>
    /// This is the only property without JsonPropertyName, so its JSON name follows the
    /// serializer's naming policy.
    /// </summary>
    public List<ActivitySegmentsPassesUploadData> SegmentsPasses { get; set; }

    [JsonPropertyName("sensors")]
    public ActivitySensorsUploadData SensorsData { get; set; }

    [JsonPropertyName("realityLevelModified")]
    public bool RealityLevelModified { get; set; }

    /// <summary>
    /// The wire field pinTeleportUsed maps to RouteDistanceModified, and powerSavingPercentage maps
    /// to the group-ride property below.
    /// </summary>
    [JsonPropertyName("pinTeleportUsed")]
    public bool RouteDistanceModified { get; set; }

    [JsonPropertyName("powerSavingPercentage")]
    public double? GroupRidePowerSavingPercentage { get; set; }

    [JsonPropertyName( "teleportUsages" )]
    public List<ActivityTeleportUsageData> TeleportUsages { get; set; }
  }
}
