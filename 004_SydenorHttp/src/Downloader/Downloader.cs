/*
 * Downloads one HTTP resource into a stream supplied by the caller, optionally as a byte range and
 * with conditional-GET validators. DownloadAsync runs a single attempt, or, when a RetryPolicy is
 * set, repeated attempts that each resume from the current DownloadedBytes. Each attempt goes
 * through ProcessDownloadAsync, which sends a GET via SendRequestAsync and turns the response
 * status or any thrown exception into a DownloaderResult. The response delegate records
 * ContentLength, TotalLength, ETag and LastModified on the instance. It then copies the body under
 * a timeout sized from the expected length, adding to the shared downloadedBytes counter as chunks
 * arrive.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Text.Json.Serialization;
using NLog;
using PeldaRia.Logging;
using Sydenor.Http.Base;
using Sydenor.Http.Core;
using Sydenor.Http.Operation;
using Sydenor.Http.Streams;

namespace Sydenor.Http.Downloader;

public abstract class Downloader : IDownloader
{
    /// <summary>
    /// Fraction of ContentLength by which the downloaded count may differ before the mismatch is
    /// logged as a warning rather than info; with ContentLength 1000, a gap of up to 50 bytes
    /// counts as minor.
    /// </summary>
    private const double ContentLengthToleranceRate = 0.05;

    private static readonly ILogger Log = SydenorLogger.GetLogger();

    /// <summary>
    /// Base per-request timeout; retries add five seconds per attempt index, and the body copy is
    /// never given less than this.
    /// </summary>
    public static readonly TimeSpan DefaultRequestTimeout = TimeSpan.FromSeconds(20);
    public TimeSpan RequestTimeout { get; set; } = DefaultRequestTimeout;

    private readonly IHttpRequestManager httpRequestManager;
    private readonly IStreamCopier streamCopier;
    private readonly IHttpConfig httpConfig;

    /// <summary>
    /// Debug messages need both the config switch and the logger's debug level.
    /// </summary>
    private bool DebugLog => httpConfig.DebugHttp && Log.IsDebugEnabled;

    /// <summary>
    /// Absolute byte position reached in the resource, not the bytes of one attempt: it is reset to
    /// the request offset before copying and raised by the copier's progress callback, so it is
    /// read and written through Interlocked.
    /// </summary>
    private long downloadedBytes;

    protected Downloader(IHttpRequestManager httpRequestManager, Uri requestUri, Func<Stream> outStreamDelegate,
        IStreamCopier? streamCopier = null, IHttpConfig? config = null)
    {
        // The three mandatory arguments throw ArgumentNullException when null; the copier and
        // config fall back to defaults.
        RequestUri = requestUri ?? throw new ArgumentNullException(nameof(requestUri));
        this.createOutStream = outStreamDelegate ?? throw new ArgumentNullException(nameof(outStreamDelegate));
        this.httpRequestManager = httpRequestManager ?? throw new ArgumentNullException(nameof(httpRequestManager));
        this.streamCopier = streamCopier ?? StreamCopierFactory.CreateBasic();
        this.httpConfig = config ?? new BaseHttpConfig();
    }

    public DownloaderRetryPolicy? RetryPolicy { get; set; }
    
    public Uri RequestUri { get; }

    public string? ETag { get; set; }

    public DateTimeOffset? LastModified { get; set; }

    /// <summary>
    /// Set per response to the Content-Length (or fallback header) plus the request's byte offset,
    /// i.e. the expected end position; 0 when no length header was found.
    /// </summary>
    public long ContentLength { get; private set; }

    /// <summary>
    /// Full resource size taken from the Content-Range length; null when the response carries no
    /// such length.
    /// </summary>
    public long? TotalLength { get; private set; }

    public long DownloadedBytes => Interlocked.Read(ref downloadedBytes);
    
    /// <summary>
    /// When set, it is used in I/O error logs instead of a name derived from the output stream.
    /// </summary>
    protected string? OutStreamName { get; set; }

    private readonly Func<Stream> createOutStream;
    private Stream? outStream;

    /// <summary>
    /// Open-ended download from the given offset, with no size limit.
    /// </summary>
    public virtual Task<DownloaderResult> DownloadAsync(QueueId queueId, long from, CancellationToken token)
    {
        return DownloadAsync(queueId, from, default, token);
    }

    public virtual async Task<DownloaderResult> DownloadAsync(QueueId queueId, long from, long? size, CancellationToken token)
    {
        // Without a policy, a single attempt runs and DownloadedBytes is not seeded here.
        if (RetryPolicy == null)
        {
            var param = new RequestMessageParams(RequestTimeout, from, size);
            return await ProcessDownloadAsync(queueId, param, token);
        }

        // Retried attempts resume from DownloadedBytes, so a downloader whose counter has already
        // moved cannot start a new retried download.
        if (DownloadedBytes != 0)
        {
            throw new InvalidOperationException(
                $"Unable to resume downloader, need to create a fresh one: {RequestUri}");
        }

        // Seeds the resume position so that the first attempt starts at from.
        Interlocked.Exchange(ref downloadedBytes, from);

        return await RetryPolicy.SendRequest((i, cToken) =>
        {
            // The attempt index widens the timeout: with the 20-second default, attempt 2 gets 30
            // seconds.
            var timeout = TimeSpan.FromSeconds(RequestTimeout.TotalSeconds + i * 5);

            // Shrinks the range by what earlier attempts wrote: from 0, size 1000 and 400 bytes
            // already downloaded give offset 400 and count 600; a null size stays open-ended.
            long? remainingSize = size != null ? size.Value - (DownloadedBytes - from) : null;

            var param = new RequestMessageParams(timeout, DownloadedBytes, remainingSize);
            return ProcessDownloadAsync(queueId, param, cToken);
        }, token);
    }

    protected static Uri CreateUri(string? requestUri)
    {
        // Null or empty strings throw ArgumentNullException; other malformed strings get the
        // UriFormatException from the Uri constructor.
        if (string.IsNullOrEmpty(requestUri))
            throw new ArgumentNullException(nameof(requestUri));

        return new Uri(requestUri!);
    }

    private async Task<HttpResponseMessage> SendRequestAsync(QueueId queueId,
        RequestMessageParams requestParams, CancellationToken token)
    {
        // Cleared so that a failure before the body arrives does not report the previous attempt's
        // stream name.
        outStream = null;
        var request = new HttpRequestMessage(HttpMethod.Get, RequestUri);
        request.SetTimeout(requestParams.Timeout);

        // A Range header is added only for a nonzero offset or a bounded count: offset 100 with
        // count 50 gives bytes=100-149, and offset 100 with no count gives bytes=100-.
        if (requestParams.ByteOffset != 0 || requestParams.ByteCount != null)
        {
            long? lastByte =
                requestParams.ByteCount != null ? requestParams.ByteOffset + requestParams.ByteCount.Value - 1 : null;
            request.Headers.Range = new System.Net.Http.Headers.RangeHeaderValue(requestParams.ByteOffset, lastByte);
        }

        // Cache validators are sent only for downloads starting at byte zero; a 304 answer then
        // maps to a cached result in ProcessDownloadAsync.
        if (requestParams.ByteOffset == 0)
        {
            if (!string.IsNullOrEmpty(ETag))
                request.Headers.IfNoneMatch.TryParseAdd(ETag);

            request.Headers.IfModifiedSince = LastModified;
        }

        // ResponseHeadersRead lets the delegate stream the body instead of waiting for it to be
        // buffered.
        var operation = new HttpRequestOperation(request, HttpCompletionOption.ResponseHeadersRead, token)
        {
            ResponseDelegate = async resp =>
            {
                var contentLengthHeaderValue = GetContentLengthHeaderValue(resp);
                // Adding the offset makes ContentLength comparable with the absolute
                // DownloadedBytes: a header of 600 at offset 400 gives 1000.
                ContentLength = contentLengthHeaderValue != 0 ? contentLengthHeaderValue + requestParams.ByteOffset : 0;
                TotalLength = GetTotalLengthHeaderValue(resp);

                // For error statuses the lengths are still recorded, but no output stream is
                // opened, so nothing is written.
                if (!resp.IsSuccessStatusCode)
                    return;
                
                // The stream is disposed when the delegate ends; the field copy keeps it available
                // for naming in error logs.
                await using var oStream = outStream = createOutStream();

                // Resets the counter to the offset so the copier's increments yield an absolute
                // position, whatever an earlier attempt left there.
                Interlocked.Exchange(ref downloadedBytes, requestParams.ByteOffset);

                await using var stream = await resp.Content.ReadAsStreamAsync();
                var downloadingTimeout = GetDownloadingTimeout(ContentLength);
                // Streams that support read timeouts get a per-read limit; other streams get an
                // overall deadline through a cancellation token.
                if (stream.CanTimeout)
                    await DownloadUsingStreamTimeout(stream, downloadingTimeout, token);
                else
                    await DownloadUsingCancellationTokenTimeout(stream, downloadingTimeout, token);

                // With no length header there is nothing to compare against, so any received bytes
                // are logged as an error; an empty body with no length logs nothing.
                if (ContentLength == 0 && DownloadedBytes > 0)
                {
                    Log.Error(
                        "Disproportion between header content-length and downloaded bytes! " +
                        "Even though content-length is 0, downloaded were {DownloadedBytes}B", downloadedBytes);
                }
                else if (ContentLength != DownloadedBytes)
                {
                    // Relative check: expected 1000 and got 960 is within 50 and logs info; got
                    // 900 exceeds 50 and logs a warning.
                    if (Math.Abs(ContentLength - DownloadedBytes) > ContentLength * ContentLengthToleranceRate)
                    {
                        Log.Warn(
                            "Download probably incomplete! During request [{RequestUri}] have been downloaded " +
                            "{DownloadedBytes}B but content-length says {ContentLength}B",
                            RequestUri, DownloadedBytes, ContentLength);
                    }
                    else
                    {
                        Log.Info("Data donwloaded from: {Uri} has different content-length: {DownloadedBytes}B " +
                                 "(expected: {ContentLength}B)",
                            RequestUri, DownloadedBytes, ContentLength);
                    }
                }

                // Validators are replaced only when the response carries them, so a later response
                // without them keeps the earlier values for the next conditional request.
                var eTag = resp.Headers.ETag?.Tag;
                if (eTag != null)
                    ETag = eTag;

                var lastModified = resp.Content.Headers?.LastModified;
                if (lastModified != null)
                    LastModified = lastModified;
            }
        };

        // The returned response is disposed by ProcessDownloadAsync.
        return await httpRequestManager.AddOperation(operation, queueId).ConfigureAwait(false);
    }

    private TimeSpan GetDownloadingTimeout(long contentLength)
    {
        // Estimated seconds needed at the minimum accepted speed, rounded; estimates below
        // RequestTimeout fall back to RequestTimeout, so small bodies still get the full base
        // timeout.
        var estimatedDownload = Math.Round(contentLength / (double)StreamCopyConstants.MinAcceptedDownloadingSpeedBytePerSecond, 0);
        return estimatedDownload < RequestTimeout.TotalSeconds
            ? RequestTimeout
            : TimeSpan.FromSeconds(estimatedDownload);
    }

    private async Task DownloadUsingStreamTimeout(Stream stream, TimeSpan downloadingTimeout,
        CancellationToken token)
    {
        // ReadTimeout is in milliseconds and applies to each read, not to the whole copy.
        if (stream.CanTimeout)
            stream.ReadTimeout = (int)downloadingTimeout.TotalMilliseconds;

        await streamCopier.CopyAsync(stream, outStream, bytes => { Interlocked.Add(ref downloadedBytes, bytes); },
            token);
    }

    private async Task DownloadUsingCancellationTokenTimeout(Stream stream, TimeSpan downloadingTimeout,
        CancellationToken token)
    {
        // The local timer gives the whole copy a deadline and is linked with the caller's token.
        using var localTs = new CancellationTokenSource(downloadingTimeout);
        using var linkedTokenSource = CancellationTokenSource.CreateLinkedTokenSource(token, localTs.Token);

        var linkedToken = linkedTokenSource.Token;
        try
        {
            await DownloadUsingStreamTimeout(stream, downloadingTimeout, linkedToken);
        }
        catch (OperationCanceledException)
        {
            // If the caller cancelled, the OperationCanceledException is rethrown and becomes a
            // Cancelled result; otherwise only the local deadline can have fired, so it is raised
            // as a TimeoutException and mapped to NetworkIOError.
            token.ThrowIfCancellationRequested();
            throw new TimeoutException("Operation timeout");
        }
    }

    private async Task<DownloaderResult> ProcessDownloadAsync(QueueId queueId, RequestMessageParams requestParams,
        CancellationToken token)
    {
        try
        {
            using var response = await SendRequestAsync(queueId, requestParams, token);
            // Cancellation that arrives after the response is still reported as Cancelled, through
            // the OperationCanceledException catch.
            token.ThrowIfCancellationRequested();

            // Checked before IsSuccessStatusCode because 304 is not a success status.
            if (response.StatusCode == HttpStatusCode.NotModified)
                return DownloaderResult.CreateCached();

            if (response.IsSuccessStatusCode)
                return DownloaderResult.CreateDownloaded();

            if (DebugLog)
                Log.Debug("Cannot download: {RequestUri}, code: {(int)response.StatusCode}, reason: {ReasonPhrase}",
                    RequestUri, (int)response.StatusCode, response.ReasonPhrase);

            return DownloaderResult.CreateError(DownloaderResultStatus.HttpError, response.ReasonPhrase,
                response.StatusCode);
        }
        catch (HttpRequestException exception)
        {
            Log.Info(exception, "Network disconnected for: {Uri} error: {Message}", RequestUri, exception.Message);
            return DownloaderResult.CreateError(DownloaderResultStatus.HttpError, exception.Message);
        }
        catch (TimeoutException exception)
        {
            Log.Info(exception, "Request timeout for: {Uri} detail: {Message}", RequestUri, exception.Message);
            return DownloaderResult.CreateError(DownloaderResultStatus.NetworkIOError, exception.Message);
        }
        catch (WebException exception)
        {
            // WebException timeouts count as network I/O errors, like TimeoutException; every
            // other WebException status is reported as HttpError.
            if (exception.Status == WebExceptionStatus.Timeout)
            {
                Log.Info(exception, "Downloading content timeout for: {Uri} detail: {Message}", RequestUri,
                    exception.Message);
                return DownloaderResult.CreateError(DownloaderResultStatus.NetworkIOError, exception.Message);
            }

            Log.Warn(exception, "Web error for: {Uri} detail: {Message} status: {Status}", RequestUri,
                exception.Message, exception.Status);
            return DownloaderResult.CreateError(DownloaderResultStatus.HttpError, exception.Message);
        }
        catch (OperationCanceledException exception)
        {
            if (DebugLog)
                Log.Debug("Operation cancelled for: {Uri} detail: {Message}", RequestUri, exception.Message);
            return DownloaderResult.CreateCancelled();
        }
        catch (IOException exception)
        {
            // Logged with the output stream's name and reported as IOError.
            Log.Warn(exception, "Cannot write file: {StreamName}", GetOutStreamName());
            return DownloaderResult.CreateError(DownloaderResultStatus.IOError, exception.Message);
        }
        catch (UnauthorizedAccessException exception)
        {
            Log.Warn(exception, "Cannot access file: {StreamName}", GetOutStreamName());
            return DownloaderResult.CreateError(DownloaderResultStatus.IOError, exception.Message);
        }
        catch (Exception exception)
        {
            // Any other exception is reported as HttpError rather than propagated.
            Log.Warn(exception, "Unexpected error for: {Uri} detail: {Message}", RequestUri, exception.Message);
            return DownloaderResult.CreateError(DownloaderResultStatus.HttpError, exception.Message);
        }
    }

    private string GetOutStreamName()
    {
        // Prefers OutStreamName, then a FileStream's path, then the stream's type name, and "-"
        // when this attempt opened no stream.
        if (!string.IsNullOrEmpty(OutStreamName))
            return OutStreamName!;
        
        return outStream switch
        {
            null => "-",
            FileStream stream => stream.Name,
            _ => outStream.GetType().ToString()
        };
    }

    private static long GetContentLengthHeaderValue(HttpResponseMessage resp)
    {
        if (resp == null)
            throw new ArgumentNullException(nameof(resp));

        try
        {
            // A missing or zero Content-Length falls through to the stored-length header; an
            // unparsable value there yields 0.
            long length = resp.Content.Headers?.ContentLength ?? 0;
            if (length > 0)
                return length;

            if (resp.Headers.TryGetValues("x-goog-stored-content-length", out var values))
            {
                return long.TryParse(values?.FirstOrDefault(), out var result) ? result : 0;
            }

            return 0;
        }
        catch (Exception exception)
        {
            // Header access failures are logged and treated as an unknown length of 0.
            Log.Warn(exception, "Error getting content length of response of {RequestUri}",
                resp.RequestMessage.RequestUri);
            return 0;
        }
    }

    private static long? GetTotalLengthHeaderValue(HttpResponseMessage resp)
    {
        if (resp == null)
            throw new ArgumentNullException(nameof(resp));

        try
        {
            var contentRangeHeader = resp.Content.Headers?.ContentRange;
            // Only a Content-Range with a known total gives a value; for example, bytes 0-99/1000
            // yields 1000, while a * total yields null.
            return contentRangeHeader is { HasLength: true } ? contentRangeHeader.Length : null;
        }
        catch (Exception exception)
        {
            Log.Warn(exception, "Error getting content range of response of {RequestUri}",
                resp.RequestMessage.RequestUri);
            return null;
        }
    }

    /// <summary>
    /// Settings for one attempt: timeout, start offset and an optional byte count, where null means
    /// up to the end.
    /// </summary>
    private readonly struct RequestMessageParams
    {
        public RequestMessageParams(TimeSpan timeout, long byteOffset, long? byteCount = default)
        {
            Timeout = timeout;
            ByteOffset = byteOffset;
            ByteCount = byteCount;
        }

        public TimeSpan Timeout { get; }

        public long ByteOffset { get; }

        public long? ByteCount { get; }
    }
}
