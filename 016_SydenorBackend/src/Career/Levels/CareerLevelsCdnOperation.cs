/*
 * Fetches the career level definitions as JSON from the CDN, typed as a list of main levels that
 * each carry their sub-levels.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using Sydenor.Backend.Http.RequestManager;
using Sydenor.Backend.Settings;

namespace Sydenor.Backend.Career.Levels
{
    public class CareerLevelsCdnOperation: BaseCdnOperation<List<CareerMainLevelData>>
    {
        private const string FeatureRelativePath = "/career/career.json";
        
        /// <summary>
        /// The relative path starts with a slash, so Uri resolution replaces any path already in
        /// CdnUrl instead of appending to it; the whole response body is read before the request
        /// completes.
        /// </summary>
        public CareerLevelsCdnOperation( CancellationToken cancellationToken = default) :
            base(new Uri(new Uri(AppConfig.Services.CdnUrl), FeatureRelativePath),HttpCompletionOption.ResponseContentRead, null, cancellationToken)
        {
        }
    }
}
