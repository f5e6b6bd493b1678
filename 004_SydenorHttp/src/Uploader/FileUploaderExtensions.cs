/*
 * Helpers an uploader uses around one transfer: sizing the timeout from the file length, opening
 * the file for reading, queueing the HTTP request on a request manager, and reading and writing
 * the status monitor. EnsureCanStartUpload guards the start and only lets it through in Init.
 * PublishFinalStatus maps the outcome back to a monitor status at the end, so the two bracket one
 * upload.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Http.Core;
using Sydenor.Http.Operation;
using Sydenor.Http.Streams;
using Sydenor.Http.Uploader.Model;

namespace Sydenor.Http.Uploader;

internal static class FileUploaderExtensions
{
    /// <summary>
    /// The timeout grows with the file size but never drops below RequestTimeout. If the division
    /// gives 45 s and RequestTimeout is 100 s, 100 s is returned; if it gives 300 s, 300 s is
    /// returned. An empty file always gets RequestTimeout.
    /// </summary>
    public static TimeSpan GetUploadingTimeout(this FileUploaderOptions options, long contentLength)
    {
        // Average minimum - 400 kbps
        double timeoutSec = Math.Round(contentLength / (double)StreamCopyConstants.MinAcceptedUploadingSpeedBytePerSecond, 0);
        if (timeoutSec < options.RequestTimeout.TotalSeconds)
        {
            return options.RequestTimeout;
        }

        return TimeSpan.FromSeconds(timeoutSec);
    }

    public static Stream OpenForUpload(this FileInfo sourceFile, int bufferSize)
    {
        // FileShare.Read lets other readers open the file but blocks writers while this stream is
        // open. The caller owns the returned stream and must dispose it.
        return new FileStream(
            sourceFile.FullName,
            FileMode.Open,
            FileAccess.Read,
            FileShare.Read,
            bufferSize: bufferSize,
            useAsync: true);
    }

    public static Task<HttpResponseMessage> SendAsync(
        this IHttpRequestManager requestManager,
        HttpRequestMessage request,
        QueueId queueId,
        CancellationToken ct)
    {
        // ResponseContentRead asks for the response body to be read in before the operation
        // completes.
        var operation =
            new HttpRequestOperation(request, HttpCompletionOption.ResponseContentRead, ct);
        // The request runs through the manager's queue named by queueId instead of being sent
        // directly.
        return requestManager.AddOperation(operation, queueId);
    }

    public static void PublishFinalStatus(this IFileUploaderStatusMonitorController monitor, UploadResult result)
    {
        // A missing result counts as a failure.
        if (result == null)
        {
            monitor.SetStatus(UploadStatusType.Failed);
            return;
        }

        if (result.IsSuccess)
        {
            monitor.SetStatus(UploadStatusType.Completed);
        }
        else if (result.IsCancelled)
        {
            // A cancelled upload puts the monitor back to Idle instead of Failed.
            monitor.SetStatus(UploadStatusType.Idle);
        }
        else
        {
            monitor.SetStatus(UploadStatusType.Failed);
        }
    }

    public static void EnsureCanStartUpload(this IFileUploaderStatusMonitor monitor, Uri uri, FileInfo sourceFile)
    {
        // A null uri or file is read as a sign that the uploader was disposed.
        if (uri == null || sourceFile == null)
        {
            throw new InvalidOperationException("Uploader has been disposed, ask the factory for another one");
        }

        switch (monitor.Status)
        {
            case UploadStatusType.Uploading:
            case UploadStatusType.Paused:
                throw new InvalidOperationException($"Upload is already in progress: {uri}");

            case UploadStatusType.Init:
                break;

            // Every status other than Init blocks a new start, including Completed, Failed or Idle
            // set by PublishFinalStatus.
            default:
                throw new InvalidOperationException("Uploader was not init");
        }
    }
}
