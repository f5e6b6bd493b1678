/*
 * Downloads into a temporary file next to the target (its path plus ".part") and, on a validated
 * Downloaded result, moves it over the target. The base class opens the temp file in append mode
 * for every attempt, so bytes from earlier retried attempts stay and the ranged resume continues
 * after them. DownloadAsync clears the temp file first unless KeepTempFile is set, then runs the
 * base download from the given offset. A successful result that Validator rejects becomes
 * DownloadInvalidError, and ProcessResult then moves, keeps or deletes the temp file.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using PeldaRia.Logging;
using PeldaRia.Utils;
using Sydenor.Http.Core;
using Sydenor.Http.Streams;
using System.Collections.Concurrent;

namespace Sydenor.Http.Downloader;

public class DownloaderToFile : Downloader, IFileDownloader
{
    private static readonly ILogger Log = SydenorLogger.GetLogger();

    public DownloaderToFile(IHttpRequestManager httpRequestManager, string? requestUri, string filePath)
        : this(httpRequestManager, CreateUri(requestUri), filePath)
    {
    }

    public DownloaderToFile(IHttpRequestManager httpRequestManager, Uri? requestUri, string filePath)
        : this(httpRequestManager, requestUri, filePath, StreamCopierFactory.CreateBasic())
    {
    }

    public DownloaderToFile(IHttpRequestManager httpRequestManager, Uri? requestUri, string filePath,
        IStreamCopier streamCopier)
        : base(httpRequestManager, requestUri, CreateStreamFunction(CreateTmpFilePath(filePath),
            streamCopier.BufferSize), streamCopier)
    {
        if (string.IsNullOrEmpty(filePath))
            throw new ArgumentNullException(nameof(filePath));

        FilePath = filePath;
        TmpFilePath = CreateTmpFilePath(filePath);
        OutStreamName = TmpFilePath;
        KeepTempFile = false;
        Validator = new FileDownloaderValidator();
    }

    public string FilePath { get; }

    public FileDownloaderValidator Validator { get; }

    public string TmpFilePath { get; }

    public bool KeepTempFile { get; set; }

    public async Task<DownloaderResult> DownloadAsync(QueueId queueId)
    {
        return await DownloadAsync(queueId, 0, CancellationToken.None);
    }

    public async Task<DownloaderResult> DownloadAsync(QueueId queueId, CancellationToken token)
    {
        return await DownloadAsync(queueId, 0, token);
    }

    public override async Task<DownloaderResult> DownloadAsync(QueueId queueId, long from, CancellationToken token)
    {
        // Starting fresh drops earlier partial data; with KeepTempFile set, the new bytes are
        // appended after whatever the .part file already holds.
        if (!KeepTempFile)
            DeleteTmpFile();

        var downloadResult = await base.DownloadAsync(queueId, from, token);
        // Validation runs only on success statuses, which include NotModified.
        if (downloadResult.IsSuccess && !Validator.Validate(this))
            downloadResult =
                DownloaderResult.CreateError(DownloaderResultStatus.DownloadInvalidError, string.Empty);

        return ProcessResult(downloadResult);
    }

    private static Func<Stream> CreateStreamFunction(string path, int bufferSize)
    {
        // Append mode with FileShare.None and async I/O: each call opens the same temp path,
        // positioned at its end.
        return () => new FileStream(path, FileMode.Append, FileAccess.Write, FileShare.None, bufferSize, true);
    }

    private static string CreateTmpFilePath(string filePath)
    {
        return filePath + ".part";
    }

    protected virtual DownloaderResult ProcessResult(DownloaderResult result)
    {
        switch (result.Status)
        {
            case DownloaderResultStatus.Downloaded:
                // A failed move turns a good download into an IOError and leaves the temp file in
                // place.
                if (!MoveTmpFile())
                    result = DownloaderResult.CreateError(DownloaderResultStatus.IOError, string.Empty);
                break;
            // A 304 response leaves the existing target file untouched.
            case DownloaderResultStatus.NotModified:
                break;
            // Errors and cancellation discard the partial data unless KeepTempFile is set, in
            // which case a later call can resume from it.
            default:
                if (!KeepTempFile)
                    DeleteTmpFile();
                break;
        }

        return result;
    }

    protected bool MoveTmpFile()
    {
        try
        {
            // Target and temp paths are locked in a fixed order so concurrent moves and deletes on
            // the same paths serialize. Failures are logged and reported to the caller as false.
            lock (GetPathLock(FilePath))
            {
                // File.Delete does not throw when the target is absent, so a first download takes
                // the same path as a replacement.
                File.Delete(FilePath);
                lock (GetPathLock(TmpFilePath))
                    File.Move(TmpFilePath, FilePath);
            }
            return true;
        }
        catch (Exception exception)
        {
            Log.Warn(exception, "MoveTmpFile failed for: {TmpFilePath}", TmpFilePath);
            return false;
        }
    }

    protected void DeleteTmpFile()
    {
        lock (GetPathLock(TmpFilePath))
        {
            FileUtils.DeleteFile(TmpFilePath);
        }
    }

    /// <summary>
    /// Lock objects live per downloader instance and are keyed by lowercased path, so paths that
    /// differ only in case share one lock.
    /// </summary>
    private readonly ConcurrentDictionary<string, object> pathLocks = new();

    private object GetPathLock(string path)
    {
        path = path.ToLowerInvariant();
        return pathLocks.GetOrAdd(path, p => new object());
    }
}
