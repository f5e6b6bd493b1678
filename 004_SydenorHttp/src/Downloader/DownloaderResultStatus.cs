namespace Sydenor.Http.Downloader
{
    public enum DownloaderResultStatus
    {

        Downloaded,
        NotModified,
        Cancelled,
        HttpError,
        NetworkIOError,
        IOError,
        DownloadInvalidError,
    }
}
