/*
 * Issues a GET to the BFF's /auth/custom-token path and returns the reply as a
 * CustomTokenApiResponse; all sending and parsing comes from BaseAuthHttpApiOperation, which this
 * class only configures with method, host and path.
 */
using System.Net.Http;
using System.Threading;
using Sydenor.Backend.Auth.Model;
using Sydenor.Backend.Settings;
using Sydenor.Http.Core;
using Sydenor.Http.Operation;
using Sydenor.Http.Retry;
using Sydenor.Backend.Http.RequestManager;

namespace Sydenor.Backend.Auth.Api
{
    public class GetCustomTokenOperation : BaseAuthHttpApiOperation<CustomTokenApiResponse>
    {
        private const string CustomTokenUriPath = "/auth/custom-token";

        public GetCustomTokenOperation(CancellationToken ct = default)
            : base(HttpMethod.Get,
                AppConfig.Services.BffTykApiUrl,
                CustomTokenUriPath,
                default,
                null,
                ct)
        {
        }
    }
}
