/*
 * Caches, per string key, a map from SydenorAttribute to a list of double values. On a miss, a
 * VirtualGroupRideLeaderCdnOperation downloads the data through the HTTP request manager on the
 * ServiceRequests queue. Storage and expiry come from SimpleInMemoryCacheItemProvider.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.Cache.Model;
using Sydenor.Backend.Cache.Provider;
using Sydenor.Backend.Utils.DateTimeHelper;
using Sydenor.Http;
using Sydenor.Http.Core;

namespace Sydenor.Backend.Event.Cache
{
    public class TimeSeriesCacheItemProvider : SimpleInMemoryCacheItemProvider<SydenorCacheStringKey,
        Dictionary<SydenorAttribute, List<double>>>
    {
        private readonly IHttpRequestManager requestManager;
        
        public TimeSeriesCacheItemProvider(
            IHttpRequestManager requestManager,
            ICurrentDateTimeProvider currentDateTimeProvider, SydenorCacheSetup setup) : base(currentDateTimeProvider, setup)
        {
            this.requestManager = requestManager ?? throw new ArgumentNullException(nameof(requestManager));
        }

        protected override Task<Dictionary<SydenorAttribute, List<double>>> ResolveInternal(SydenorCacheStringKey id, CancellationToken ct)
        {
            // The key must be an absolute URI string. Because this method is not async, a
            // malformed key makes new Uri throw directly to the caller instead of through the
            // returned Task.
            return new VirtualGroupRideLeaderCdnOperation(
                new Uri(id.Key), 
                null,
                ct).SendAsync(requestManager, QueueId.ServiceRequests);
        }
    }
}
