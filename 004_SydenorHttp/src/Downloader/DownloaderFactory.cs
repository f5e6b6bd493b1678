/*
 * Builds file downloaders that all share the IHttpRequestManager passed in, returning a new
 * instance from each call. The string overloads go through CreateUri, so a null or empty address
 * throws ArgumentNullException, and the large-file variants also pass the part size on.
 */
using System;
using Sydenor.Http;

namespace Sydenor.Http.Downloader;

public class DownloaderFactory : IDownloaderFactory
{
    private readonly IHttpRequestManager httpRequestManager;

    public DownloaderFactory(IHttpRequestManager httpRequestManager)
    {
        this.httpRequestManager = httpRequestManager ?? throw new ArgumentNullException(nameof(httpRequestManager));
    }

    /// <summary>
    /// Uses the default basic stream copier.
    /// </summary>
    public IFileDownloader CreateBasicFileDownloader(string? requestUri, string filePath)
    {
        return new DownloaderToFile(httpRequestManager, requestUri, filePath);
    }

    public IFileDownloader CreateBasicFileDownloader(Uri? requestUri, string filePath)
    {
        return new DownloaderToFile(httpRequestManager, requestUri, filePath);
    }

    public IFileDownloader CreateLargeFileDownloader(string? requestUri, string filePath, long partSize = DownloaderToLargeFile.DefaultPartSize)
    {
        return new DownloaderToLargeFile(httpRequestManager, requestUri, filePath, partSize);
    }

    public IFileDownloader CreateLargeFileDownloader(Uri? requestUri, string filePath, long partSize = DownloaderToLargeFile.DefaultPartSize)
    {
        return new DownloaderToLargeFile(httpRequestManager, requestUri, filePath, partSize);
    }
}
