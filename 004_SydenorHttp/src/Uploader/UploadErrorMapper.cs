/*
 * Turns an exception raised during an upload into an UploadResult and logs it, choosing the status
 * from the exception type. The status feeds UploaderRetryPolicy: HttpError without a code and
 * NetworkIOError are retried, IOError is not, and cancellation yields a Cancelled result. Network
 * and timeout problems log at Info, file and unexpected errors at Warn, and cancellation only at
 * Debug and only when debugLogEnabled is set.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using NLog;
using PeldaRia.Logging;

namespace Sydenor.Http.Uploader;

internal static class UploadErrorMapper
{
    private static readonly ILogger Log = SydenorLogger.GetLogger();

    public static UploadResult Map(Exception exception, Uri uri, FileInfo sourceFile, bool debugLogEnabled)
    {
        // Cases are tested top to bottom, so a type matching more than one takes the first.
        // FileNotFoundException, for instance, is an IOException and maps to IOError.
        switch (exception)
        {
            case HttpRequestException httpRequestException:
                Log.Info(
                    httpRequestException,
                    "Network disconnected for: {Uri} error: {Message}",
                    uri,
                    httpRequestException.Message);
                return UploadResult.CreateError(UploadResultStatus.HttpError, httpRequestException.Message);

            // TimeoutException maps to NetworkIOError, which the retry policy always treats as
            // transient.
            case TimeoutException timeoutException:
                Log.Info(
                    timeoutException,
                    "Request timeout for: {Uri} detail: {Message}",
                    uri,
                    timeoutException.Message);
                return UploadResult.CreateError(UploadResultStatus.NetworkIOError, timeoutException.Message);

            case WebException webException:
                // Only a timed-out WebException becomes NetworkIOError. Any other WebException
                // status gives HttpError with no code, which is still retried.
                if (webException.Status == WebExceptionStatus.Timeout)
                {
                    // Uploading consuming more time in Content
                    Log.Info(
                        webException,
                        "Uploading content timeout for: {Uri} detail: {Message}",
                        uri,
                        webException.Message);
                    return UploadResult.CreateError(UploadResultStatus.NetworkIOError, webException.Message);
                }
                else
                {
                    Log.Warn(
                        webException,
                        "Web error for: {Uri} detail: {Message} status: {Status}",
                        uri,
                        webException.Message,
                        webException.Status);
                    return UploadResult.CreateError(UploadResultStatus.HttpError, webException.Message);
                }

            // TaskCanceledException derives from OperationCanceledException, so it also lands here
            // and becomes a Cancelled result, not an error.
            case OperationCanceledException cancelledException:
                if (debugLogEnabled)
                {
                    Log.Debug(
                        "Operation cancelled for: {Uri} detail: {Message}",
                        uri,
                        cancelledException.Message);
                }

                return UploadResult.CreateCancelled();

            case IOException ioException:
                Log.Warn(ioException, "Cannot read file: {SourceFile}", sourceFile?.FullName);
                return UploadResult.CreateError(UploadResultStatus.IOError, ioException.Message);

            case UnauthorizedAccessException unauthorizedAccessException:
                Log.Warn(unauthorizedAccessException, "Cannot access file: {SourceFile}", sourceFile?.FullName);
                return UploadResult.CreateError(UploadResultStatus.IOError, unauthorizedAccessException.Message);

            // A null exception matches no type pattern and ends up here, which is why Message is
            // read with the null-conditional. It maps to HttpError with no code and no text.
            default:
                Log.Warn(
                    exception,
                    "Unexpected error for: {Uri} detail: {Message}",
                    uri,
                    exception?.Message);
                return UploadResult.CreateError(UploadResultStatus.HttpError, exception?.Message);
        }
    }
}
