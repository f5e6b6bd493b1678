/*
 * Download outcomes; zero, the default value, is Downloaded.
 */
namespace Sydenor.Backend.Http
{
    public enum DownloaderResultStatus
    {
        Downloaded = 0,
        NotModified = 1,
        Cancelled = 2,
        HttpError = 3,
        NetworkIOError = 4,
        IOError = 5,
        DownloadInvalidError = 6
    }
}
