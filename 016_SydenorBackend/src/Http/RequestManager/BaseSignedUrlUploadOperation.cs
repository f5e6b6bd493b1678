/*
 * PUTs to a pre-signed URL and reports success as true.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Http.Operation;
using Sydenor.Http.Retry;

namespace Sydenor.Backend.Http.RequestManager
{
  public class BaseSignedUrlUploadOperation : BaseHttpApiOperation<bool>
  {
    /// <summary>
    /// new Uri throws on a null or malformed signedUrl; headers-only reading and the linear-delay
    /// retry policy are fixed for every subclass.
    /// </summary>
    protected BaseSignedUrlUploadOperation(string signedUrl, CancellationToken cancellationToken) : base(
      HttpMethod.Put,
      new Uri(signedUrl),
      HttpCompletionOption.ResponseHeadersRead,
      new RetryHttpRequestAsyncPolicy.Builder().WithLinearDelay(3, 5).Build(), cancellationToken)
    {
    }

    /// <summary>
    /// A 2xx status with an empty or absent body returns true; a 200 carrying text, or any failure
    /// status, falls back to the base parser.
    /// </summary>
    protected override async Task<bool> ParseResponseAsync(HttpResponseMessage response)
    {
      var responseContent = response.Content != null ? await response.Content.ReadAsStringAsync() : string.Empty;

      if (response.IsSuccessStatusCode && string.IsNullOrEmpty(responseContent))
      {
        return true;
      }

      return await base.ParseResponseAsync(response);
    }
  }
}
