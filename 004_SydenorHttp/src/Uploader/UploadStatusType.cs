/*
 * Status values a file upload can report, from Idle through Paused.
 */
namespace Sydenor.Http.Uploader
{
    public enum UploadStatusType
    {
        Idle,
        Init,
        Uploading,
        Completed,
        Failed,
        Paused,
    }
}
