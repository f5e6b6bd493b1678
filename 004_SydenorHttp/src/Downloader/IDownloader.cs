/*
 * Contract for a downloader bound to one URI. It exposes byte counters, a retry policy, a timeout,
 * and ETag and Last-Modified values. DownloadAsync takes a queue, a start offset and a
 * cancellation token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Http.Core;

namespace Sydenor.Http.Downloader
{
    public interface IDownloader
    {
        Uri RequestUri { get; }

        long DownloadedBytes { get; }

        long ContentLength { get; }

        DownloaderRetryPolicy RetryPolicy { get; set; }

        TimeSpan RequestTimeout { get; set; }

        string ETag { get; set; }

        DateTimeOffset? LastModified { get; set; }

        Task<DownloaderResult> DownloadAsync(QueueId queueId, long from, CancellationToken ct);
    }
}
