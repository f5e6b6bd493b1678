/*
 * Downloads from RequestUri starting at a byte offset on a given queue, exposing bytes received so
 * far, a settable retry policy and timeout, and the ETag and Last-Modified values.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.Http.RequestManager;

namespace Sydenor.Backend.Http
{
    public interface IDownloader
    {
        Uri RequestUri { get; }

        long DownloadedBytes { get; }

        DownloaderRetryPolicy RetryPolicy { get; set; }

        TimeSpan RequestTimeout { get; set; }

        string ETag { get; }

        DateTimeOffset? LastModified { get; }

        Task<DownloaderResult> DownloadAsync(QueueId queueId, long from, CancellationToken ct);
    }
}
