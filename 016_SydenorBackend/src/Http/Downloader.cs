/*
 * Downloads one HTTP resource into a stream the caller supplies, optionally from a byte offset and
 * for a limited byte count, and returns the outcome as a DownloaderResult instead of throwing.
 * DownloadAsync either makes a single attempt or, when a RetryPolicy is set, lets the policy drive
 * repeated attempts. Each attempt goes through ProcessDownloadAsync, which calls SendRequestAsync
 * and maps the status code or exception to a result. SendRequestAsync builds a GET with Range and
 * conditional headers, queues it on the injected request manager, and in its response callback
 * opens the output stream, copies the body while counting bytes, and stores ETag and Last-Modified
 * for later requests. The downloadedBytes counter is shared between attempts, so a retry resumes
 * where the previous attempt stopped.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.Http.RequestManager;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Http.Streams;
using Caliburn.Micro;
using NLog;

namespace Sydenor.Backend.Http
{
    public abstract class Downloader : IDownloader
    {
        /// <summary>
        /// Fraction of ContentLength by which the received byte count may differ before the
        /// mismatch is logged as a warning rather than as info. With 1,000,000 bytes expected, a
        /// difference above 50,000 bytes warns.
        /// </summary>
        private const double ContentLengthToleranceRate = 0.05; 
        private static readonly ILogger Log = PeldaRia.Logging.SydenorLogger.GetLogger();
        /// <summary>
        /// Used for a single attempt, as the lower bound of the body download timeout in
        /// GetDownloadingTimeout, and as the base of the growing retry timeout.
        /// </summary>
        public static readonly TimeSpan DefaultRequestTimeout = TimeSpan.FromSeconds(20);

        private readonly IHttpRequestManager httpRequestManager;
        private readonly IStreamCopier streamCopier;

        /// <summary>
        /// Absolute position in the resource, starting at the request's byte offset rather than at
        /// zero. It is read and written through Interlocked because the copy callback adds to it
        /// while callers read DownloadedBytes.
        /// </summary>
        private long downloadedBytes;
        /// <summary>
        /// Called once for each successful response. The stream it returns is disposed when that
        /// response's copy ends, so each attempt writes to a fresh stream.
        /// </summary>
        private readonly Func<Stream> createOutStream;
        /// <summary>
        /// Stream of the attempt in progress. Only GetOutStreamName reads it, to name the target in
        /// error logs.
        /// </summary>
        private Stream outStream;

        protected Downloader(Uri requestUri, Func<Stream> outStreamDelegate, IStreamCopier streamCopier = null)
        {
            if (requestUri == null) throw new ArgumentNullException(nameof(requestUri));
            if (outStreamDelegate == null) throw new ArgumentNullException(nameof(outStreamDelegate));    

            RequestUri = requestUri;
            createOutStream = outStreamDelegate;
            // The request manager is resolved from the Caliburn IoC container rather than passed
            // in, and a null result makes construction throw.
            httpRequestManager = IoC.Get<IHttpRequestManager>() ?? throw new ArgumentNullException(nameof(httpRequestManager));
            // Without a copier argument, the basic copier from StreamCopierFactory is used.
            this.streamCopier = streamCopier ?? StreamCopierFactory.CreateBasic();
        }

        /// <summary>
        /// Debug messages are written only when both the app's HTTP debug switch and the logger's
        /// debug level are enabled.
        /// </summary>
        private static bool DebugLog => AppConfig.DebugLog.DebugHttp && Log.IsDebugEnabled;

        /// <summary>
        /// When null, DownloadAsync makes exactly one attempt. When set, the instance can download
        /// only once, because of the DownloadedBytes check below.
        /// </summary>
        public DownloaderRetryPolicy RetryPolicy { get; set; }

        public TimeSpan RequestTimeout { get; set; }  = DefaultRequestTimeout;

        public Uri RequestUri { get; }

        public string ETag { get; internal set; }

        public DateTimeOffset? LastModified { get; internal set; }

        /// <summary>
        /// Size of the whole resource rather than of the requested range: the response's length
        /// plus the request offset. It is 0 when no length could be read.
        /// </summary>
        public long ContentLength { get; private set; }

        public long DownloadedBytes => Interlocked.Read(ref downloadedBytes);

        protected string OutStreamName { get; set; }

        /// <summary>
        /// Downloads from the offset to the end of the resource.
        /// </summary>
        public virtual Task<DownloaderResult> DownloadAsync(QueueId queueId, long from, CancellationToken token) =>
            DownloadAsync(queueId, from, null, token);

        public virtual async Task<DownloaderResult> DownloadAsync(QueueId queueId, long from, long? size, CancellationToken token)
        {
            // Single attempt with the base timeout. This path does not check earlier progress, so
            // it can be repeated.
            if (RetryPolicy == null)
            {
                var requestParams =
                    new RequestMessageParams(RequestTimeout, from, size);
                return await ProcessDownloadAsync(queueId, requestParams, token);
            }

            // With a retry policy the counter carries the resume position between attempts, so an
            // instance that has already transferred bytes cannot start another download.
            if (DownloadedBytes != 0)
            {
                throw new InvalidOperationException(
                    $"Unable to resume downloader, need to create a fresh one: {RequestUri}");
            }

            // Seeds the counter with the start offset so the first attempt requests exactly from
            // `from`.
            Interlocked.Exchange(ref downloadedBytes, from);

            return await RetryPolicy.SendRequest(
                (i, cToken) =>
                {
                    // Each attempt index adds 5 seconds to the base timeout. With the 20 s
                    // default, attempt 2 gets 30 s.
                    var timeout = TimeSpan.FromSeconds(RequestTimeout.TotalSeconds + i * 5);
                    // Each attempt resumes at the current counter and shrinks the count by the
                    // bytes already received. Example: from 100, size 1000, and 400 bytes received
                    // before a failure give offset 500 and count 600.
                    var requestParams =
                        new RequestMessageParams(timeout, DownloadedBytes, size == null ? null : size - (DownloadedBytes - from));
                    return ProcessDownloadAsync(queueId, requestParams, cToken);
                },
                token);
        }

        protected static Uri CreateUri(string requestUri)
        {
            // Null or empty strings are rejected here; a malformed string throws from the Uri
            // constructor.
            if (string.IsNullOrEmpty(requestUri)) throw new ArgumentNullException(nameof(requestUri));
            return new Uri(requestUri);
        }

        private async Task<HttpResponseMessage> SendRequestAsync(
            QueueId queueId,
            RequestMessageParams requestParams,
            CancellationToken token)
        {
            // Cleared at the start of each attempt so an error log cannot name the previous
            // attempt's stream.
            outStream = null;

            var requestMessage = new HttpRequestMessage(HttpMethod.Get, RequestUri);

            requestMessage.SetTimeout(requestParams.Timeout);

            // A Range header is sent only for a non-zero offset or a bounded count.
            if (requestParams.ByteOffset != 0 || requestParams.ByteCount != null)
            {
                // The HTTP range end is inclusive, hence the minus one: offset 500 with count 600
                // requests bytes 500–1099. Without a count the range is left open-ended.
                var rangeEnd = requestParams.ByteCount != null
                    ? (long?)(requestParams.ByteOffset + requestParams.ByteCount - 1)
                    : null;

                requestMessage.Headers.Range = new RangeHeaderValue(requestParams.ByteOffset, rangeEnd);
            }

            // Only a download from the start is made conditional. A resumed range request carries
            // neither If-None-Match nor If-Modified-Since.
            if (requestParams.ByteOffset == 0)
            {
                if (!string.IsNullOrEmpty(ETag))
                {
                    requestMessage.Headers.IfNoneMatch.TryParseAdd(ETag);
                }

                // A null LastModified leaves If-Modified-Since unset.
                requestMessage.Headers.IfModifiedSince = LastModified;
            }

            // Only the headers are awaited before the callback runs. The body is then streamed
            // inside ResponseDelegate rather than buffered.
            var requestOperation = new HttpRequestOperation(requestMessage, HttpCompletionOption.ResponseHeadersRead, token)
            {
                ResponseDelegate = async (resp) =>
                {
                    var length = GetContentLengthHeaderValue(resp);
                    // Computed before the status check, so error responses also update
                    // ContentLength. Offset 500 plus a header length of 600 gives 1100.
                    ContentLength = length != 0 ? length + requestParams.ByteOffset : 0;

                    // Non-success responses, including 304, return here without creating an output
                    // stream. ProcessDownloadAsync classifies them afterwards.
                    if (!resp.IsSuccessStatusCode)
                        return;

                    // The stream is created only for a successful response and is disposed when
                    // the callback ends, even if the copy throws.
                    await using var o = outStream = createOutStream();
                    // Restarts the counter at this attempt's offset, so bytes counted by a failed
                    // earlier attempt beyond that point are not added twice.
                    Interlocked.Exchange(ref downloadedBytes, requestParams.ByteOffset);

                    await using var stream = await resp.Content.ReadAsStreamAsync();
                    var timeout = GetDownloadingTimeout(ContentLength);
                    if (stream.CanTimeout)
                    {
                        //Stream.Read has blocking execution and will be running as long as designated timeout elapses
                        await DownloadUsingStreamTimeout(stream, timeout, token);
                    }
                    else
                    {
                        // For streams without read timeouts, the copy is bounded by a cancellation
                        // token with a timer instead.
                        await DownloadUsingCancellationTokenTimeout(stream, timeout, token);
                    }

                    // Without a length header, any received bytes are logged as an error.
                    // Otherwise a mismatch is compared against the tolerance: 960,000 bytes
                    // received against 1,000,000 expected is within 50,000, so it is logged as
                    // info.
                    if (ContentLength == 0 && DownloadedBytes > 0)
                    {
                        Log.Error("Disproportion between header content-length and downloaded bytes! Even though content-length is 0, downloaded were {DownloadedBytes}B", downloadedBytes);
                    }
                    else if (ContentLength != DownloadedBytes)
                    {
                        if (Math.Abs(ContentLength - DownloadedBytes) > ContentLength * ContentLengthToleranceRate)
                        {
                            Log.Warn("Download probably incomplete! During request [{RequestUri}] have been downloaded {DownloadedBytes}B but content-length says {ContentLength}B",
                                RequestUri, DownloadedBytes, ContentLength);
                        }
                        else
                        {
                            Log.Info("Data donwloaded from: {Uri} has different content-length: {DownloadedBytes}B (expected: {ContentLength}B)",
                                RequestUri, DownloadedBytes, ContentLength);
                        }
                    }

                    // The stored validators are replaced only when the response carries them, so
                    // earlier values survive and still feed the conditional headers of the next
                    // offset-zero request.
                    var etag = resp.Headers.ETag?.Tag;
                    if (etag != null)
                    {
                        ETag = etag;
                    }

                    var lastModified = resp.Content.Headers?.LastModified;
                    if (lastModified.HasValue)
                    {
                        LastModified = lastModified;
                    }
                }
            };

            // The request is queued on the given queue of the request manager.
            // ProcessDownloadAsync disposes the returned response.
            return await httpRequestManager.AddOperation(requestOperation, queueId).ConfigureAwait(false);
        }

        /// <summary>
        /// Allows one second per 200,000 bytes of expected size, but never less than
        /// RequestTimeout. For example, 10,000,000 bytes gives 50 s, while 1,000,000 bytes gives 5
        /// s, so the 20 s default applies instead.
        /// </summary>
        private TimeSpan GetDownloadingTimeout(long contentLength)
        {
            var extendedTimeout = Math.Round(contentLength / (200000d), 0); //1 seconds per 200kB
            if (extendedTimeout < RequestTimeout.TotalSeconds)
            {
                return RequestTimeout;
            }

            return TimeSpan.FromSeconds(extendedTimeout);
        }

        /// <summary>
        /// Allows to use reading timeout, raising TimeoutException
        /// </summary>
        private async Task DownloadUsingStreamTimeout(
            Stream stream,
            TimeSpan downloadingTimeout,
            CancellationToken token)
        {
            if (stream.CanTimeout)
            {
                // ReadTimeout is set in milliseconds, and the cast drops any fractional part.
                stream.ReadTimeout = (int)downloadingTimeout.TotalMilliseconds;
            }
            
            // Each copied chunk is added to the shared counter. If the copy fails part way,
            // DownloadedBytes still reflects the progress, and the retry path resumes from there.
            await streamCopier.CopyAsync(stream, outStream, (i) =>
            {
                Interlocked.Add(ref downloadedBytes, i);
            }, token);
        }
        
        /// <summary>
        /// As not all streams allows to use timeout raising TimeoutException,
        /// here is used own CancellationTokenSource wrapping incoming token
        /// and throwing TimeoutException or OperationCancelledException.
        /// </summary>
        private async Task DownloadUsingCancellationTokenTimeout(
            Stream stream,
            TimeSpan downloadingTimeout,
            CancellationToken token)
        {
            // The local source cancels when the timeout elapses, and the linked token fires on
            // either that or the caller's cancellation.
            using (var localTs = new CancellationTokenSource(downloadingTimeout))
            using (var linkedTokenSource = CancellationTokenSource.CreateLinkedTokenSource(token, localTs.Token))
            {
                try
                {
                    await DownloadUsingStreamTimeout(stream, downloadingTimeout,
                        linkedTokenSource.Token);
                }
                catch (OperationCanceledException)
                {
                    // If the caller cancelled, the OperationCanceledException is rethrown;
                    // otherwise the cancellation came from the timer and is reported as a timeout.
                    token.ThrowIfCancellationRequested();
                    throw new TimeoutException("Operation timeout");
                }
            }
        }

        /// <summary>
        /// Converts every outcome into a DownloaderResult: 304 gives Cached, any other non-success
        /// status gives HttpError with that status, and success gives Downloaded. Exceptions are
        /// mapped by type; IO and access errors become IOError, timeouts become NetworkIOError,
        /// cancellation becomes Cancelled, and everything else becomes HttpError.
        /// </summary>
        private async Task<DownloaderResult> ProcessDownloadAsync(QueueId queueId, RequestMessageParams requestParams, CancellationToken token)
        {
            try
            {
                using (var response = await SendRequestAsync(queueId, requestParams, token))
                {
                    // A cancellation noticed only after the response returns still yields a
                    // Cancelled result, through the catch below, even if the body was fully
                    // copied.
                    token.ThrowIfCancellationRequested();
                    // A 304 can follow from the conditional headers, which are only set on
                    // offset-zero requests.
                    if (response.StatusCode == HttpStatusCode.NotModified)
                    {
                        return DownloaderResult.CreateCached();
                    }

                    if (!response.IsSuccessStatusCode)
                    {
                        if (DebugLog)
                        {
                            Log.Debug(
                                "Cannot download: {RequestUri}, code: {(int)response.StatusCode}, reason: {ReasonPhrase}",
                                RequestUri, (int)response.StatusCode, response.ReasonPhrase);
                        }

                        return DownloaderResult.CreateError(DownloaderResultStatus.HttpError, response.ReasonPhrase,
                            response.StatusCode);
                    }

                    return DownloaderResult.CreateDownloaded();
                }
            }
            catch (Exception ex) when (ex is HttpRequestException)
            {
                Log.Info(ex, "Network disconnected for: {Uri} error: {Message}", new object[] { RequestUri, ex.Message });
                return DownloaderResult.CreateError(DownloaderResultStatus.HttpError, ex.Message);
            }
            catch (Exception ex) when (ex is TimeoutException)
            {
                Log.Info(ex, "Request timeout for: {Uri} detail: {Message}", new object[] { RequestUri, ex.Message });
                return DownloaderResult.CreateError(DownloaderResultStatus.NetworkIOError, ex.Message);
            }
            catch (Exception ex) when (ex is WebException && ((WebException)ex).Status == WebExceptionStatus.Timeout)
            {
                Log.Info(ex, "Downloading content timeout for: {Uri} detail: {Message}", new object[] { RequestUri, ex.Message });
                return DownloaderResult.CreateError(DownloaderResultStatus.NetworkIOError, ex.Message);
            }
            catch (OperationCanceledException ex)
            {
                if (DebugLog)
                {
                    Log.Debug("Operation cancelled for: {Uri} detail: {Message}", RequestUri, ex.Message);
                }

                return DownloaderResult.CreateCancelled();
            }
            catch (Exception ex) when (ex is WebException)
            {
                Log.Warn(ex, "Web error for: {Uri} detail: {Message} status: {Status}", new object[] { RequestUri, ex.Message, ((WebException)ex).Status });
                return DownloaderResult.CreateError(DownloaderResultStatus.HttpError, ex.Message);
            }
            catch (IOException ex)
            {
                Log.Warn(ex, "Cannot write file: {StreamName}", GetOutStreamName());
                return DownloaderResult.CreateError(DownloaderResultStatus.IOError, ex.Message);
            }
            catch (UnauthorizedAccessException ex)
            {
                Log.Warn(ex, "Cannot access file: {StreamName}", GetOutStreamName());
                return DownloaderResult.CreateError(DownloaderResultStatus.IOError, ex.Message);
            }
            catch (Exception ex)
            {
                Log.Warn(ex, "Unexpected error for: {Uri} detail: {Message}", RequestUri, ex.Message);
                return DownloaderResult.CreateError(DownloaderResultStatus.HttpError, ex.Message);
            }
        }

        /// <summary>
        /// Prefers the explicit OutStreamName, then a FileStream's path, then the stream's type
        /// name. It returns "-" when no stream was opened.
        /// </summary>
        private string GetOutStreamName()
        {
            if (!string.IsNullOrEmpty(OutStreamName))
            {
                return OutStreamName;
            }

            var stream = outStream;
            return stream switch
            {
                null => "-",
                FileStream fs => fs.Name,
                _ => stream.GetType().ToString()
            };
        }

        /// <summary>
        /// Returns the Content-Length header when it is positive, otherwise the
        /// x-goog-stored-content-length header parsed as a long. It returns 0 when neither header
        /// gives a number or when reading the headers throws.
        /// </summary>
        private static long GetContentLengthHeaderValue(HttpResponseMessage resp)
        {
            if (resp == null) throw new ArgumentNullException(nameof(resp));

            try
            {
                var normalHeader = resp.Content.Headers?.ContentLength ?? 0;
                if (normalHeader > 0)
                    return normalHeader;
                
                //for content-encoding gzip are sometimes used gstorage headers, where content-length is accessible via its own header
                
                //normal content-length should contain same value however
                var hasGstorageContentLength = resp.Headers.TryGetValues("x-goog-stored-content-length", out var headerValues);

                var contentLength = hasGstorageContentLength ? headerValues!.FirstOrDefault() : null;
                // A missing or non-numeric value yields 0.
                return contentLength is not null && long.TryParse(contentLength, out var longValue) ? longValue : 0;
            }
            catch (Exception e)
            {
                Log.Warn(e, "Error getting content length of response of {RequestUri}", resp.RequestMessage.RequestUri);
            }

            return 0;
        }


        /// <summary>
        /// Settings for a single attempt: its timeout, its absolute start offset, and an optional
        /// byte count, where null means reading to the end of the resource.
        /// </summary>
        private readonly struct RequestMessageParams
        {
            public RequestMessageParams(TimeSpan timeout, long byteOffset, long? byteCount = null)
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
}
