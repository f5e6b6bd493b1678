/*
 * Request body for the OAuth token endpoint, shared by all grant types. Each property is left out
 * of the JSON when it is null, so a request carries only the fields its grant type sets.
 * OauthTokenOperationDataFactory fills in the client credentials, the grant type and one matching
 * credential.
 */
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Auth.Model
{
    public class OauthTokenOperationData
    {
        /// <summary>
        /// The client id and secret are set on every request the factory builds.
        /// </summary>
        [JsonPropertyName("client_id")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string ClientId { get; set; }

        [JsonPropertyName("client_secret")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string ClientSecret { get; set; }

        /// <summary>
        /// Decides which of the other fields the server expects. The factory sends password,
        /// custom_token or refresh_token here.
        /// </summary>
        [JsonPropertyName("grant_type")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string GrantType { get; set; }

        [JsonPropertyName("resource")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string Resource { get; set; }

        /// <summary>
        /// The subject and resource fields are not set by OauthTokenOperationDataFactory, so in its
        /// requests they stay null and are omitted.
        /// </summary>
        [JsonPropertyName("subject_token_type")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string SubjectTokenType { get; set; }

        [JsonPropertyName("subject_token")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string SubjectToken { get; set; }

        [JsonPropertyName("subject_nonce")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string SubjectNonce { get; set; }

        [JsonPropertyName("custom_token")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string CustomToken { get; set; }

        [JsonPropertyName("refresh_token")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string RefreshToken { get; set; }

        /// <summary>
        /// Username and password are filled only for the password grant. For the other grants they
        /// stay null and are not serialized.
        /// </summary>
        [JsonPropertyName("username")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string Username { get; set; }

        [JsonPropertyName("password")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string Password { get; set; }
    }
}
