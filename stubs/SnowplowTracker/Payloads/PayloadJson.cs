// Part of the SnowplowTracker stand-in (the Snowplow tracker, not served on NuGet): writes payloads
// as JSON, each value as its runtime type gives it, and encodes them for the tracker protocol.
using System;
using System.Text;
using System.Text.Json;

namespace SnowplowTracker.Payloads
{
    internal static class PayloadJson
    {
        internal static string Serialize(object value) => JsonSerializer.Serialize(value);

        // Base64 in its URL-safe form without padding, as the tracker protocol sends encoded data.
        internal static string Base64Url(string json)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(json)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }
    }
}
