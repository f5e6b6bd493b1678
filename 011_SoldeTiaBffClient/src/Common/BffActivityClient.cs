/*
 * Wraps the BFF activity endpoints. Each method fills an id into a path template with
 * string.Format and builds a GET or POST operation under options.BffUrlHost, carrying the caller's
 * cancellation token. It then adds any query value or body and awaits the shared IClient to run
 * it. Results are deserialized into the requested type, except PersistActivityMediaAsync, which
 * returns nothing.
 */
using SoldeTia.Bff.Model.Response;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace SoldeTia.Bff.Client.Common
{
    public class BffActivityClient : IBffActivityClient
    {
        /// <summary>
        /// Except for SignedUrl, each template has one {0} placeholder, filled by string.Format
        /// before the operation is built.
        /// </summary>
        private const string SignedUrl = "activity/upload-url";
        private const string VirtualPartnerActivity = "activity/{0}/virtual-partner";
        private const string MediaSignedUrl = "activity/media/{0}/upload-url";
        private const string Media = "activity/media/{0}";
        private const string PersistMedia = "activity/media/{0}/persist";

        /// <summary>
        /// Query parameter names sent to the BFF. SessionIdQueryParamName is used only by
        /// PersistActivityMediaAsync, and MediaTypeQueryParamName only by
        /// GetActivityMediaSignedUrlAsync.
        /// </summary>
        private const string FinishedAtQueryParamName = "finishedAt";
        private const string SessionIdQueryParamName = "activitySessionId";
        private const string MediaTypeQueryParamName = "mediaType";

        private readonly IClient client;
        private readonly BffClientOptions options;

        internal BffActivityClient(IClient client, BffClientOptions options)
        {
            this.options = options;
            this.client = client;
        }

        public async Task<ActivityUploadContractData> GetActivitySignedUrlAsync(
                    DateTime finishedAt, CancellationToken ct = default)
        {
            // A local-kind finishedAt is converted to UTC by WithQuery before the Z-suffixed
            // format is written.
            IBffOperation op = client.CreateGetOperation(options.BffUrlHost, SignedUrl, ct)
                .WithQuery(FinishedAtQueryParamName, finishedAt, "yyyy-MM-ddTHH:mm:ssZ");

            return await client.ExecuteAsync<ActivityUploadContractData>(op);
        }

        public async Task<VirtualPartnerActivityContractData> GetVirtualPartnerActivityAsync(
                    string activityId, CancellationToken ct = default)
        {
            // The id is inserted as given, e.g. activityId "abc" gives the path
            // "activity/abc/virtual-partner".
            string url = string.Format(VirtualPartnerActivity, activityId);
            IBffOperation op = client.CreateGetOperation(options.BffUrlHost, url, ct);

            return await client.ExecuteAsync<VirtualPartnerActivityContractData>(op);
        }

        public async Task<string> GetActivityMediaSignedUrlAsync(
            string activitySessionId, string mediaType, CancellationToken ct = default)
        {
            string url = string.Format(MediaSignedUrl, activitySessionId);
            IBffOperation op = client.CreateGetOperation(options.BffUrlHost, url, ct)
                .WithQuery(MediaTypeQueryParamName, mediaType);

            // The upload URL comes back as the response body deserialized to string by the
            // configured deserializer.
            return await client.ExecuteAsync<string>(op);
        }

        public async Task<List<string>> GetActivityMediaUrlsAsync(
            string activitySessionId, CancellationToken ct = default)
        {
            string url = string.Format(Media, activitySessionId);
            IBffOperation op = client.CreateGetOperation(options.BffUrlHost, url, ct);

            return await client.ExecuteAsync<List<string>>(op);
        }

        public async Task PersistActivityMediaAsync(
            string activityId, string activitySessionId, IList<string> mediaNames, CancellationToken ct = default)
        {
            string url = string.Format(PersistMedia, activityId);
            // The session id goes into the query string and the media names become the POST body.
            // This is the only method here that sends a body.
            IBffOperation op = client.CreatePostOperation(options.BffUrlHost, url, ct)
                .WithQuery(SessionIdQueryParamName, activitySessionId)
                .WithBody(mediaNames);

            // The non-generic ExecuteAsync is awaited and no result is handed back to the caller.
            await client.ExecuteAsync(op);
        }
    }
}
