/*
 * Factory contract for file downloaders, each taking a string or Uri and a target path. The
 * large-file variants also take a part size, defaulting to DownloaderToLargeFile.DefaultPartSize.
 */
namespace Sydenor.Http.Downloader
{
    public interface IDownloaderFactory
    {
        IFileDownloader CreateBasicFileDownloader(string requestUri, string filePath);

        IFileDownloader CreateBasicFileDownloader(System.Uri requestUri, string filePath);

        IFileDownloader CreateLargeFileDownloader(string requestUri, string filePath, long partSize = DownloaderToLargeFile.DefaultPartSize);

        IFileDownloader CreateLargeFileDownloader(System.Uri requestUri, string filePath, long partSize = DownloaderToLargeFile.DefaultPartSize);
    }
}
