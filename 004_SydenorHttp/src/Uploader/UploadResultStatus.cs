/*
 * Outcomes of an upload: success, cancellation, or one of four error kinds.
 */
namespace Sydenor.Http.Uploader
{
    public enum UploadResultStatus
    {
        Uploaded,
        Cancelled,
        HttpError,
        NetworkIOError,
        IOError,
        UploadInvalidError,
    }
}
