/*
 * Names of the standard JWT claims and header fields, the fixed typ value, and algorithm
 * identifiers.
 */
namespace Sydenor.Backend.Jwt
{
    public static class JwtConstants
    {
        public const string NotBeforeClaim = "nbf";
        
        public const string ExpiredClaim = "exp";
        
        public const string IssuerClaim = "iss";
        
        public const string AudienceClaim = "aud";
        
        public const string AlgorithmHeader = "alg";
        
        public const string TypeHeader = "typ";
        
        public const string TypeHeaderValue = "JWT";
        
        /// <summary>
        /// The HMAC identifiers are XML-signature URIs and the RSA one is a short name, so any
        /// comparison against them must use the exact form given here.
        /// </summary>
        public const string Hs256AlgorithmId = "http://www.w3.org/2001/04/xmldsig-more#hmac-sha256";
        public const string Hs384AlgorithmId = "http://www.w3.org/2001/04/xmldsig-more#hmac-sha384";
        public const string Hs512AlgorithmId = "http://www.w3.org/2001/04/xmldsig-more#hmac-sha512";
        public const string Rs256AlgorithmId = "RS256";
    }
}
