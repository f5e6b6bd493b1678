/*
 * Classifies download results for the generic transfer retry base: which failures earn another
 * attempt, the transfer name it is given, and the result used for cancellation. Only two cases are
 * transient: an HTTP error whose code is in a fixed set, and a network I/O error. Every other
 * status, including a null result, is final.
 */
using System;
using System.Net;
using Sydenor.Http.Exceptions;
using Sydenor.Http.Retry;

namespace Sydenor.Http.Downloader
{
    public class DownloaderRetryPolicy : TransferRetryPolicy<DownloaderResult>
    {
        public DownloaderRetryPolicy(int retryCount, Func<int, TimeSpan> delayGenerator)
            : base(retryCount, delayGenerator)
        {
        }

        protected override string TransferName => "Download";

        protected override bool IsTransient(DownloaderResult result)
        {
            // A missing result is never retried.
            if (result == null)
            {
                return false;
            }

            switch (result.Status)
            {
                case DownloaderResultStatus.HttpError:
                    // An HTTP error without a status code is final. For example, 503
                    // ServiceUnavailable returns true, while 404 NotFound falls out of the inner
                    // switch and reaches the false below.
                    if (result.ErrorCode.HasValue)
                    {
                        switch (result.ErrorCode.Value)
                        {
                            case HttpStatusCode.BadRequest:
                            case HttpStatusCode.RequestTimeout:
                            case HttpStatusCode.Conflict:
                            case HttpStatusCode.Gone:
                            case HttpStatusCode.InternalServerError:
                            case HttpStatusCode.BadGateway:
                            case HttpStatusCode.ServiceUnavailable:
                            case HttpStatusCode.GatewayTimeout:
                                return true;
                        }
                    }

                    return false;
                case DownloaderResultStatus.NetworkIOError:
                    return true;
            }

            return false;
        }

        protected override DownloaderResult CreateCancelledResult()
        {
            return DownloaderResult.CreateCancelled();
        }
    }
}
