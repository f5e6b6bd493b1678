/*
 * JSON reply whose customToken field is read into Token.
 */
using System;
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Auth.Model
{
    [Serializable]
    public class CustomTokenApiResponse
    {
        [JsonPropertyName("customToken")]
        public string Token { get; set; }
    }
}
