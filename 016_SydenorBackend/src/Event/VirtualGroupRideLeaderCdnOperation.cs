using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.Http.RequestManager;
using Sydenor.Backend.Utils;
using Sydenor.Http.Retry;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson;
using PeldaRia.Utils;

namespace Sydenor.Backend.Event
{
    /// <summary>
    /// Fetches and parses virtual group ride time series data from CDN server.
    /// Time series data are serialized and compressed as GZip then encoded as Base64 string.
    /// </summary>
    public class VirtualGroupRideLeaderCdnOperation : BaseCdnOperation<Dictionary<SydenorAttribute, List<double>>>
    {
        public VirtualGroupRideLeaderCdnOperation(Uri uri, IRetryHttpRequestAsyncPolicy retryPolicy = null, CancellationToken cancellationToken = default)
            : base(uri, HttpCompletionOption.ResponseContentRead, retryPolicy, cancellationToken)
        {
        }

        protected override async Task<Dictionary<SydenorAttribute, List<double>>> ParseResponseAsync(HttpResponseMessage response)
        {
            // The response body is JSON whose "timeseries" string holds the gzip-compressed,
            // Base64-encoded series map.
            var json = JsonUtils.ToObject<IDictionary<string, object>>(await response.Content.ReadAsStringAsync());
            var content = JsonConvertor.GetString(json, "timeseries");
            // Attribute keys are deserialized straight into the enum, so an unknown key fails the
            // parse.
            var timeSeriesWrapper = JsonUtils.ToObject<Dictionary<SydenorAttribute, List<double>>>(content.FromBase64GzipString());
            
            return timeSeriesWrapper;
        }
    }
}
