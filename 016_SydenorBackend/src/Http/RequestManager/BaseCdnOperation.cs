/*
 * Pins derived operations to HTTP GET on a given URI; subclasses supply only the result type T and
 * its parsing.
 */
using System;
using System.Net.Http;
using System.Threading;
using Sydenor.Http.Retry;
using Sydenor.Http.Operation;

namespace Sydenor.Backend.Http.RequestManager
{
  public abstract class BaseCdnOperation<T> : BaseHttpApiOperation<T>
  {
    /// <summary>
    /// By default the full body is read, the retry policy is null and the token never cancels.
    /// </summary>
    protected BaseCdnOperation(Uri uri, HttpCompletionOption completionOption = HttpCompletionOption.ResponseContentRead,
      IRetryHttpRequestAsyncPolicy retryPolicy = null, CancellationToken cancellationToken = new CancellationToken()) :
      base(HttpMethod.Get, uri, completionOption, retryPolicy, cancellationToken)
    {
    }
  }
}
