/*
 * Downloader contract that writes to a file path and exposes a validator and a flag for keeping
 * the temp file. It adds download overloads with and without a token.
 */
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Http.Core;

namespace Sydenor.Http.Downloader
{
    public interface IFileDownloader : IDownloader
    {
        bool KeepTempFile { get; set; }

        string FilePath { get; }

        FileDownloaderValidator Validator { get; }

        Task<DownloaderResult> DownloadAsync(QueueId queueId);

        Task<DownloaderResult> DownloadAsync(QueueId queueId, CancellationToken token);
    }
}
