/*
 * A downloader that writes to a file path, with a validator and a temp-file option.
 */
namespace Sydenor.Backend.Http
{
    public interface IFileDownloader : IDownloader
    {
        bool KeepTempFile { get; set; }

        string FilePath { get; }

        FileDownloaderValidator Validator { get; }
    }
}
