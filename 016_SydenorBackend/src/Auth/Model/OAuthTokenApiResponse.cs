/*
 * Token endpoint reply mapped from snake_case JSON. OAuth2Token turns the ExpiresIn seconds into
 * an absolute expiry time.
 */
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Auth.Model
{
    public class OAuthTokenApiResponse
    {
        [JsonPropertyName("access_token")]
        public string AccessToken { get; set; }

        [JsonPropertyName("refresh_token")]
        public string RefreshToken { get; set; }

        [JsonPropertyName("token_type")]
        public string TokenType { get; set; }

        [JsonPropertyName("expires_in")]
        public int ExpiresIn { get; set; }
    }
}
