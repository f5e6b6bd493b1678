/*
 * Outcome of one upload: a status plus, for errors, a text and an optional HTTP code. It is built
 * only through the three factories, since the setters are private. Success is derived, not stored:
 * any status that is neither an error nor Cancelled counts as success, Uploaded included.
 */
using System.Net;
using NLog;
using PeldaRia.Logging;

namespace Sydenor.Http.Uploader
{
    public class UploadResult
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        public UploadResultStatus Status { get; private set; }
        public string ErrorText { get; private set; }
        public HttpStatusCode? ErrorCode { get; private set; }

        public bool IsError => this.Status.IsError();
        public bool IsCancelled => this.Status.IsCancelled();
        public bool IsSuccess => !this.IsError && !this.IsCancelled;

        public static UploadResult CreateError(UploadResultStatus status, string errorText, HttpStatusCode? errorCode = null)
        {
            var result = new UploadResult {
                Status = status,
                ErrorText = errorText,
                ErrorCode = errorCode,
            };

            // A non-error status is only logged and still returned as given, so such a result
            // reports IsSuccess.
            if (!result.IsError)
            {
                Log.Error("Mismatch using {Name}, provided status {Status} is not considered as error", nameof(CreateError), status);
            }

            return result;
        }

        public static UploadResult CreateUploaded()
        {
            return new UploadResult {
                Status = UploadResultStatus.Uploaded,
            };
        }

        public static UploadResult CreateCancelled()
        {
            return new UploadResult {
                Status = UploadResultStatus.Cancelled,
            };
        }

        public override string ToString()
        {
            if (!this.IsError)
            {
                return $"Status: {this.Status}";
            }

            // A null ErrorCode prints as empty, for example "Status: HttpError, , timeout".
            return $"Status: {this.Status}, {this.ErrorCode}, {this.ErrorText}";
        }
    }
}
