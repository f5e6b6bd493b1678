/*
 * Decodes a JWT string, verifies a decoded token against a key and a verification setup, or does
 * both in one call; under the nullable context the key may be null.
 */
#nullable enable
using Sydenor.Backend.Jwt.Model;

namespace Sydenor.Backend.Jwt
{
    public interface IJwtTokenDataProvider
    {
        JwtToken Decode(string token);
        
        JwtTokenVerified Verify(JwtToken token, object? key, JwtTokenVerificationSetup verificationSetup);
        
        JwtTokenVerified DecodeAndVerify(string token, object? key, JwtTokenVerificationSetup verificationSetup);
    }
}
