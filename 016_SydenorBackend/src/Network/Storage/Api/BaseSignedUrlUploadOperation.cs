/*
 * Base for PUT uploads to a signed URL, with a retry policy and linear delays between attempts. It
 * reads a successful response with an empty body as true and hands every other response to the
 * base operation's parsing.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.Http;
using Sydenor.Backend.Http.RequestManager;
using Sydenor.Http.Operation;
using Sydenor.Http.Retry;

namespace Sydenor.Backend.Network.Storage.Api
{
    public class BaseSignedUrlUploadOperation : BaseHttpApiOperation<bool>
    {
        protected BaseSignedUrlUploadOperation(string signedUrl, CancellationToken cancellationToken)
            : base(HttpMethod.Put,
                new Uri(signedUrl),
                HttpCompletionOption.ResponseHeadersRead,
                new RetryHttpRequestAsyncPolicy.Builder()
                    .WithLinearDelay(3, 5)
                    .Build(),
                cancellationToken)
        {
        }

        protected override async Task<bool> ParseResponseAsync(HttpResponseMessage response)
        {
            // A missing Content is treated as an empty body.
            var responseString = response.Content != null
                ? await response.Content.ReadAsStringAsync()
                : string.Empty;


            // Success with an empty body means the upload was accepted. A success that has a body,
            // or any failure, is parsed by the base class.
            if (response.IsSuccessStatusCode && string.IsNullOrEmpty(responseString))
            {
                return true;
            }

            return await base.ParseResponseAsync(response);
        }
    }
}
