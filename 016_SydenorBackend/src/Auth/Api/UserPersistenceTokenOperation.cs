using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.Auth.Model;
using Sydenor.Backend.Http;
using Sydenor.Backend.Http.RequestManager;
using Sydenor.Backend.Settings;
using Sydenor.Http.Retry;
using Sydenor.Http.Core;

namespace Sydenor.Backend.Auth.Api
{
    /// <summary>
    /// Posts the current access token to the persistence endpoint. SendDirectlyAsync sends once:
    /// the exponential retry policy given to the base applies only to SendAsync(HttpClient).
    /// </summary>
    public sealed class UserPersistenceTokenOperation : BaseAuthHttpApiOperation<UserPersistenceTokenApiResponse>
    {
        private const string PersistenceTokenPath = "auth/persist";

        private readonly string accessToken;

        /// <summary>
        /// The retry builder is given 3 and 2; going by the builder's name these are the attempt
        /// count and the delay growth factor.
        /// </summary>
        public UserPersistenceTokenOperation(string accessToken, CancellationToken ct = default) : base(HttpMethod.Post,
            AppConfig.Services.BffTykApiUrl, PersistenceTokenPath,
            retryPolicy: new RetryHttpRequestAsyncPolicy.Builder().WithExponentialDelay(3, 2).Build(), cancellationToken: ct)
        {
            this.accessToken = accessToken;
        }

        public async Task<UserPersistenceTokenApiResponse> SendDirectlyAsync(HttpClient client)
        {
            var request = CreateRequest();
            // The access token is sent as the JWT on the request rather than in the body.
            request.SetJwtToken(accessToken);

            return await SendAsync(() => client.SendAsync(request));
        }
    }
}
