/*
 * Reply carrying a custom token under the JSON name customToken.
 */
using System;
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Auth.Model
{
    [Serializable]
    public class UserRestoreApiResponse
    {
        [JsonPropertyName("customToken")]
        public string CustomToken { get; set; }
    }
}
