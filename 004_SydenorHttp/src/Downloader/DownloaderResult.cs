/*
 * Holds the outcome of one download attempt; it is created only through the static factories and
 * read through its properties. The extension methods group DownloaderResultStatus values into
 * error and cancelled, and IsSuccess covers everything else.
 */
using System.Net;
using NLog;
using PeldaRia.Logging;

namespace Sydenor.Http.Downloader;

public class DownloaderResult
{
    private static readonly ILogger Log = SydenorLogger.GetLogger();

    public DownloaderResultStatus Status { get; private set; }

    public string? ErrorText { get; private set; }

    public HttpStatusCode? ErrorCode { get; private set; }

    /// <summary>
    /// Exactly four statuses count as errors; NotModified and Downloaded are neither errors nor
    /// cancellation, so IsSuccess is true for both.
    /// </summary>
    public bool IsError => Status.IsError();

    public bool IsCancelled => Status.IsCancelled();

    /// <summary>
    /// Shortcut of !IsError && !IsCancelled, to inform success without need to check specific status
    /// </summary>
    public bool IsSuccess => !IsError && !IsCancelled;

    public static DownloaderResult CreateError(DownloaderResultStatus status, string errorText = null,
        HttpStatusCode? errorCode = default)
    {
        var result = new DownloaderResult { Status = status, ErrorText = errorText, ErrorCode = errorCode };
        // A non-error status is logged, but the result is still returned with that status.
        if (!result.IsError)
            Log.Error("Mismatch using {Name}, provided status {Status} is not considered as error", nameof(CreateError),
                status);

        return result;
    }

    public static DownloaderResult CreateCached()
    {
         return new DownloaderResult { Status = DownloaderResultStatus.NotModified };
    }

    public static DownloaderResult CreateDownloaded()
    {
        return new DownloaderResult { Status = DownloaderResultStatus.Downloaded };
    }

    public static DownloaderResult CreateCancelled()
    {
        return new DownloaderResult { Status = DownloaderResultStatus.Cancelled };
    }

    public override string ToString()
    {
        // Error results also show the HTTP code and text, either of which may be empty.
        return IsError ? $"Status: {Status}, {ErrorCode}, {ErrorText}" : $"Status: {Status}";
    }
}

public static class DownloadResultStatusExtension
{
    public static bool IsError(this DownloaderResultStatus status)
    {
        return status == DownloaderResultStatus.HttpError || status == DownloaderResultStatus.NetworkIOError ||
               status == DownloaderResultStatus.IOError || status == DownloaderResultStatus.DownloadInvalidError;
    }

    public static bool IsCancelled(this DownloaderResultStatus status)
    {
        return status == DownloaderResultStatus.Cancelled;
    }
}
