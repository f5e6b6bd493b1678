/*
 * Logs a user in with email and password by sending a password grant to the token endpoint,
 * returning the parsed token or null when the reply is unusable.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Sydenor.Backend.Auth.Api;
using Sydenor.Backend.Auth.OAuth2;
using Sydenor.Http.Core;

namespace Sydenor.Backend.Auth.AuthService
{
    public class SydenorAuthAdapter: IAuthAdapter
    {
        private readonly HttpClient httpClient;
        private readonly IOauthTokenOperationDataFactory tokenOperationDataFactory;

        public SydenorAuthAdapter(IHttpClientFactory factory, IOauthTokenOperationDataFactory tokenOperationDataFactory)
        {
            if (factory == null) throw new ArgumentNullException(nameof(factory));
            // One HttpClient is created here and shared by every login made through this adapter.
            httpClient = factory.Create();
            this.tokenOperationDataFactory = tokenOperationDataFactory ?? throw new ArgumentNullException(nameof(tokenOperationDataFactory));
        }
        
        public async Task<OAuth2Token?> LoginByUserCredentialsAsync(string email, string password)
        {
            // The email is passed as the grant's username.
            var operation = new GetAccessTokenOperation(email, password, tokenOperationDataFactory);
            return await operation.SendDirectlyAsync(httpClient);
        }
    }
}
