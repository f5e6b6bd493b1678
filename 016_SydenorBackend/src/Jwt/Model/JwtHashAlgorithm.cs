/*
 * HS256 is 0 and so the default value; only HS256 and RS256 exist.
 */
namespace Sydenor.Backend.Jwt.Model
{
    public enum JwtHashAlgorithm
    {
        HS256,
        RS256
    }
}
