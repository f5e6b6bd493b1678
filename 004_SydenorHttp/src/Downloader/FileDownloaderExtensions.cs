/*
 * Sets ETag and LastModified on a downloader only when its target file already exists locally;
 * otherwise the downloader is left unchanged.
 */
using System;
using System.IO;

namespace Sydenor.Http.Downloader
{
    public static class FileDownloaderExtensions
    {
        public static void SetIfFileExists(this IFileDownloader downloader, string eTag, DateTimeOffset? lastModified)
        {
            if (downloader == null)
                throw new ArgumentNullException(nameof(downloader));
            if (!File.Exists(downloader.FilePath))
                return;

            downloader.ETag = eTag;
            downloader.LastModified = lastModified;
        }
    }
}
