/*
 * Serializes ActivityUploadData to JSON and sets it as the PUT body of a signed-URL upload, either
 * gzipped or plain, with an optional custom timeout.
 */
using System;
using System.Net.Http;
using System.Threading;
using Sydenor.Backend.Activity.Model.Upload;
using Sydenor.Backend.Http;
using Sydenor.Backend.Http.RequestManager;

namespace Sydenor.Backend.Network.Storage.Api
{
    public class ActivityBaseSignedUrlUploadOperation : BaseSignedUrlUploadOperation
    {
        public static readonly TimeSpan OptimizedUploadTimeout = TimeSpan.FromMinutes(1);
        
        private readonly string activityJson;
        /// <summary>
        /// Length of the serialized JSON in characters, not in encoded or compressed bytes; 0 when
        /// there is no JSON.
        /// </summary>
        public int ActivityJsonLength => activityJson?.Length ?? 0;

        public ActivityBaseSignedUrlUploadOperation(
            string signedUrl,
            ActivityUploadData activity,
            bool useGzipCompression = false,
            TimeSpan? customTimeout = null,
            CancellationToken cancellationToken = default) 
            : base(signedUrl, cancellationToken)
        {
            //common converters are used within the common instance of JsonOptionsProvider.Default,
            //however JsonSerializerOptions instance is thread-safe if not modified.
            //hence, we have to make a copy with additional converters
            var options = Sydenor.PeldaRia.ThirdParty.SystemTextJson.JsonOptionsProvider.GetMutableCopy();
            options.Converters.Add(new DoubleRoundTripConverter());
            activityJson = Sydenor.PeldaRia.ThirdParty.SystemTextJson.JsonUtils.ToNiceJSON(activity, options);

            if (useGzipCompression)
            {
                SetGzippedJsonBody(activityJson);
            }
            else
            {
                SetJsonBodyNoCharset(activityJson);
            }

            // Without a custom timeout, the timeout set by the base operation is kept.
            if (customTimeout != null)
            {
                Timeout = customTimeout.Value;
            }
        }
    }
}
