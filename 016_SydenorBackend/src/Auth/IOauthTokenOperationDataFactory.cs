/*
 * Builds operation data for three token requests: a custom-token exchange, a username and password
 * request, and a refresh-token request.
 */
using Sydenor.Backend.Auth.Model;

namespace Sydenor.Backend.Auth
{
    public interface IOauthTokenOperationDataFactory
    {
        OauthTokenOperationData CreateExchangeCustomTokenOperationData(string customToken);
        
        OauthTokenOperationData CreateGetAccessTokenOperationData(string username, string password);
        
        OauthTokenOperationData CreateRefreshAccessTokenOperationData(string refreshToken);
    }
}
