/*
 * Builds token request bodies for the password, custom token and refresh token grant types. Each
 * one starts from CreateWithClientCredentials, which reads the client id and secret from the
 * container on every call. It then sets the grant type and the single credential that grant needs.
 * Every other field stays null and is dropped from the JSON.
 */
using Sydenor.Backend.Auth.Model;
using JetBrains.Annotations;

namespace Sydenor.Backend.Auth
{
    [UsedImplicitly]
    public class OauthTokenOperationDataFactory : IOauthTokenOperationDataFactory
    {
        private readonly IClientSecretContainer secretContainer;

        public OauthTokenOperationDataFactory(IClientSecretContainer secretContainer)
        {
            this.secretContainer = secretContainer;
        }

        public OauthTokenOperationData CreateGetAccessTokenOperationData(string username, string password)
        {
            // Username and password go into the body exactly as they were passed in.
            OauthTokenOperationData operationData = CreateWithClientCredentials();
            operationData.GrantType = "password";
            operationData.Username = username;
            operationData.Password = password;
            return operationData;
        }

        public OauthTokenOperationData CreateExchangeCustomTokenOperationData(string customToken)
        {
            OauthTokenOperationData operationData = CreateWithClientCredentials();
            operationData.GrantType = "custom_token";
            operationData.CustomToken = customToken;
            return operationData;
        }

        public OauthTokenOperationData CreateRefreshAccessTokenOperationData(string refreshToken)
        {
            OauthTokenOperationData operationData = CreateWithClientCredentials();
            operationData.GrantType = "refresh_token";
            operationData.RefreshToken = refreshToken;
            return operationData;
        }

        /// <summary>
        /// Returns a new object on every call, so no request carries fields set for an earlier one.
        /// </summary>
        private OauthTokenOperationData CreateWithClientCredentials()
        {
            return new OauthTokenOperationData
            {
                ClientId = secretContainer.GetClientId(),
                ClientSecret = secretContainer.GetClientSecret()
            };
        }
    }
}
