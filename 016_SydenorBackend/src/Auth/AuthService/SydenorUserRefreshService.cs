/*
 * Performs a refresh-token grant for the token service. Each call creates its own HttpClient with
 * a user agent, sends a RefreshAccessTokenOperation and disposes the client when it finishes.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.Auth.Api;
using Sydenor.Backend.Auth.OAuth2;
using Sydenor.Http.Core;

namespace Sydenor.Backend.Auth.AuthService
{
    public class SydenorUserRefreshService : IUserRefreshService
    {
        private readonly IHttpClientFactory httpClientFactory;
        private readonly IOauthTokenOperationDataFactory tokenOperationDataFactory;

        public SydenorUserRefreshService(IHttpClientFactory httpClientFactory, IOauthTokenOperationDataFactory tokenOperationDataFactory)
        {
            this.httpClientFactory = httpClientFactory ?? throw new ArgumentNullException(nameof(httpClientFactory));
            this.tokenOperationDataFactory = tokenOperationDataFactory ?? throw new ArgumentNullException(nameof(tokenOperationDataFactory));
        }

        public async Task<OAuth2Token?> Refresh(string? refreshToken, CancellationToken ct)
        {
            using var httpClient = httpClientFactory.CreateWithUA();
            // A null refresh token is passed on to the data factory as is. The cancellation token
            // goes to the operation, and the result is null whenever BaseTokenOperation rejects
            // the reply.
            var operation = new RefreshAccessTokenOperation(refreshToken!, tokenOperationDataFactory, ct);
            return await operation.SendDirectlyAsync(httpClient);
        }
    }
}
