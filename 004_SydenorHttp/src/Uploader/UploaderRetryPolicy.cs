/*
 * Retry policy for uploads that decides which UploadResults are worth another attempt. The retry
 * loop, the count and the delays come from the base class.
 */
using System;
using Sydenor.Http.Retry;

namespace Sydenor.Http.Uploader;

public class UploaderRetryPolicy : TransferRetryPolicy<UploadResult>
{
    public UploaderRetryPolicy(int retryCount, Func<int, TimeSpan> delayGenerator = null)
        : base(retryCount, delayGenerator ?? ExpDelayGenerator)
    {
    }

    protected override string TransferName => "Upload";

    protected override bool IsTransient(UploadResult result)
    {
        if (result == null)
        {
            return false;
        }

        // HttpError with no code, as UploadErrorMapper produces, is retried; with a code, only
        // 408, 429, 500, 502, 503 and 504 are. NetworkIOError always is retried, and every other
        // status, including IOError and Cancelled, is not.
        return result.Status switch
        {
            UploadResultStatus.HttpError =>
                !result.ErrorCode.HasValue
                || result.ErrorCode.Value is System.Net.HttpStatusCode.RequestTimeout
                    or System.Net.HttpStatusCode.TooManyRequests
                    or System.Net.HttpStatusCode.InternalServerError
                    or System.Net.HttpStatusCode.BadGateway
                    or System.Net.HttpStatusCode.ServiceUnavailable
                    or System.Net.HttpStatusCode.GatewayTimeout,
            UploadResultStatus.NetworkIOError => true,
            _ => false,
        };
    }

    protected override UploadResult CreateCancelledResult() => UploadResult.CreateCancelled();
}
