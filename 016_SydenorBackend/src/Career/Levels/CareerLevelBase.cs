/*
 * Shared JSON shape of career levels, with id, title and badge, inherited by main levels and
 * sub-levels.
 */
using System;
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Career.Levels
{
    [Serializable]
    public class CareerLevelBase
    {
        [JsonPropertyName("id")] public string Id;
        [JsonPropertyName("title")] public string Title;

        [JsonPropertyName("badge")] public CareerBadgeData BadgeData;
    }
}
