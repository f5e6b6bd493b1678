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

        // Other names of the statuses above (same values), as the app's code names them.
        Ok = Downloaded,
        NoDownload = NotModified,
    }
}
