using Sydenor.Backend.Http;
using Sydenor.Backend.Http.RequestManager;
using Sydenor.Backend.Settings;
using System.Net.Http;
using System.Threading;
using Sydenor.Http.Retry;

namespace Sydenor.Backend.Updater.Api
{
    /// <summary>
    /// Fetches the app version list from the CDN, with the whole response body read before the
    /// result is handled.
    /// </summary>
    public class AppVersionInfoApiGatewayOperation : BaseCdnOperation<CdnVersionInfoResult>
    {
        private const string VersionInfoRelativePath = "app-versions.json";

        /// <summary>
        /// The retry policy uses a constant delay built from the values 3 and 1; the caller's token
        /// can cancel the request.
        /// </summary>
        public AppVersionInfoApiGatewayOperation(CancellationToken ct = default)
            : base(AppConfig.ResolveCdnUri(VersionInfoRelativePath), HttpCompletionOption.ResponseContentRead, new RetryHttpRequestAsyncPolicy.Builder().WithConstDelay(3, 1).Build(), ct)
        {
        }
    }
}
