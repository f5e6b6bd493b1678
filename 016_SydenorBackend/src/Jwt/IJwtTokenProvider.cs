/*
 * Builds a signed JWT string from a payload, given as a dictionary or as any object, together with
 * a token setup and a key; the first overload also adds extra header fields.
 */
#nullable enable
using System.Collections.Generic;
using Sydenor.Backend.Jwt.Model;

namespace Sydenor.Backend.Jwt
{
    public interface IJwtTokenProvider
    {
        string Encode(IDictionary<string, object>? extraHeaders, IDictionary<string, object>? customPayload, JwtTokenSetup setup, object? key);
        
        string Encode(IDictionary<string, object>? customPayload, JwtTokenSetup setup, object? key);
        
        string Encode(object customPayloadObject, JwtTokenSetup setup, object? key);
    }
}
