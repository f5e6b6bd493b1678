/*
 * Writable side of the status monitor: it sets the status, starts an upload with a byte total,
 * updates progress and resets.
 */
namespace Sydenor.Http.Uploader
{
    public interface IFileUploaderStatusMonitorController : IFileUploaderStatusMonitor
    {
        void SetStatus(UploadStatusType status);

        void StartUpload(long toUpload);

        void SetProgress(long progress);

        void Reset();
    }
}
