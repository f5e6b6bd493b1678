/*
 * Wraps a large-file downloader for one route video. It adds a check that the downloaded byte
 * count equals the size expected from RouteVideoInfo, and it logs when a download ends with the
 * invalid status. The constructor builds the inner downloader from the factory and registers this
 * check. Every other member forwards to the inner downloader, and the two shorter DownloadAsync
 * overloads reduce to the full one, starting at byte 0.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Http.Core;
using Sydenor.Http.Downloader;
using PeldaRia.Logging;

namespace Sydenor.Backend.Route.Video
{
    public class VideoDownloaderToFile : IFileDownloader
    {
        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();

        private readonly IFileDownloader downloader;

        public VideoDownloaderToFile(RouteVideoInfo info, string filePath, IDownloaderFactory downloaderFactory)
        {
            // The third argument is a fixed value passed to the factory along with the URL and the
            // target path.
            downloader = downloaderFactory.CreateLargeFileDownloader(info.Url, filePath, 150000000L);

            // A mismatch makes the function return false and is logged with the route id and
            // quality; an equal count returns true.
            downloader.Validator.AddValidationFunc(
                fileDownloader =>
                {
                    // With info.Size of 1000 and 999 bytes downloaded, the check fails.
                    if (fileDownloader.DownloadedBytes != info.Size)
                    {
                        Log.Error(
                            "Video download finished - Mismatch between expected file info size and real file info size [route {RouteId}, quality {Quality}, result {DownloadedBytes}, expected size {ExpectedSize}, real size {DownloadedSize}]",
                            info.RouteId,
                            info.Quality,
                            DownloadedBytes,
                            info.Size,
                            fileDownloader.DownloadedBytes
                        );
                        return false;
                    }

                    return true;
                }
            );
        }

        public Uri RequestUri => downloader.RequestUri;
        public long DownloadedBytes => downloader.DownloadedBytes;
        public long ContentLength => downloader.ContentLength;
        public DownloaderRetryPolicy RetryPolicy
        {
            get => downloader.RetryPolicy;
            set => downloader.RetryPolicy = value;
        }

        public TimeSpan RequestTimeout
        {
            get => downloader.RequestTimeout;
            set => downloader.RequestTimeout = value;
        }

        public string ETag
        {
            get => downloader.ETag;
            set => downloader.ETag = value;
        }

        public DateTimeOffset? LastModified
        {
            get => downloader.LastModified;
            set => downloader.LastModified = value;
        }

        public async Task<DownloaderResult> DownloadAsync(QueueId queueId, long from, CancellationToken ct)
        {
            var result = await downloader.DownloadAsync(queueId, from, ct).ConfigureAwait(false);

            // The status is only logged; the result is returned unchanged, so callers still see
            // it.
            if (result.Status == DownloaderResultStatus.DownloadInvalidError)
            {
                Log.Error("VideoDownloaderToFile should never be {DownloaderStatus}", DownloaderResultStatus.DownloadInvalidError);
            }

            return result;
        }

        public Task<DownloaderResult> DownloadAsync(QueueId queueId)
        {
            // This overload cannot be cancelled.
            return DownloadAsync(queueId, CancellationToken.None);
        }

        public Task<DownloaderResult> DownloadAsync(QueueId queueId, CancellationToken token)
        {
            return DownloadAsync(queueId, 0, token);
        }

        public bool KeepTempFile
        {
            get => downloader.KeepTempFile;
            set => downloader.KeepTempFile = value;
        }

        public string FilePath => downloader.FilePath;
        /// <summary>
        /// Exposes the inner validator, so checks that callers add run alongside the size check.
        /// </summary>
        public FileDownloaderValidator Validator => downloader.Validator;
    }
}
