/*
 * Sorts UploadResultStatus values into errors and cancellation. UploadResult derives IsError,
 * IsCancelled and IsSuccess from these two checks.
 */
namespace Sydenor.Http.Uploader
{
    public static class UploadResultStatusExtension
    {
        public static bool IsError(this UploadResultStatus status)
        {
            switch (status)
            {
                case UploadResultStatus.HttpError:
                case UploadResultStatus.NetworkIOError:
                case UploadResultStatus.IOError:
                case UploadResultStatus.UploadInvalidError:
                    return true;

                // Any status not listed above is not an error, Uploaded and Cancelled among them.
                default:
                    return false;
            }
        }

        public static bool IsCancelled(this UploadResultStatus status)
        {
            switch (status)
            {
                case UploadResultStatus.Cancelled:
                    return true;

                default:
                    return false;
            }
        }
    }
}
