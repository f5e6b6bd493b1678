/*
 * JSON response model whose one optional property maps the persistenceToken field.
 */
using System;
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Auth.Model;

[Serializable]
public class UserPersistenceTokenApiResponse
{
    [JsonPropertyName("persistenceToken")]
    public string? PersistenceToken { get; set; }
}
