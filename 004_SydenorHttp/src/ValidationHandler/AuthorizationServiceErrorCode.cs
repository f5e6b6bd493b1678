/*
 * Internal holder for one authorization service error code string.
 */
namespace Sydenor.Http.ValidationHandler
{
    static class AuthorizationServiceErrorCode
    {
        public const string UnrecognizedClient = "unrecognized_client";
    }
}
