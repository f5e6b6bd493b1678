/*
 * Uploads a local file through a resumable upload session in byte-range chunks, either opening the
 * session first or treating the given URI as an existing session whose committed offset is read
 * before anything is sent. Each HTTP step (session start, chunk put, state query) runs through
 * RunAttemptsAsync and returns null to continue or an UploadResult that ends the upload. The
 * response handlers write the shared progress fields totalLength, committedOffset, uploadComplete
 * and noProgressAttempts, and the loop in ProcessUploadAsync reads them to pick the next step.
 * Pause, Resume and Dispose reach the running upload only through pauseLock, uploadRunning and a
 * TaskCompletionSource that the loop awaits between chunks. Dispose during an upload defers
 * clearing the state until the upload's finally block has run.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using PeldaRia.Logging;
using Sydenor.Http.Core;
using Sydenor.Http.Streams;
using Sydenor.Http.Uploader.Basic;
using Sydenor.Http.Uploader.Model;

namespace Sydenor.Http.Uploader.Resumable
{
    /// <summary>
    /// Uploads a file to Google Cloud Storage with the resumable protocol.
    /// </summary>
    public class ResumableFileUploader : IResumableFileUploader
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Guards uploadRunning and resumeSignal, which Pause, Resume, Dispose and the upload task
        /// all read and write from different threads.
        /// </summary>
        private readonly object pauseLock = new object();

        private readonly IHttpRequestManager requestManager;
        private readonly IStreamCopier streamCopier;
        /// <summary>
        /// Supplies the MD5 digest for the session start request; Reset clears it together with the
        /// rest of the upload state.
        /// </summary>
        private readonly UploadDigestCache digestCache = new UploadDigestCache();

        /// <summary>
        /// Set by Init and nulled by Reset, which is why ProcessUploadAsync and MapError read it
        /// with a null-conditional.
        /// </summary>
        private ResumableFileUploaderOptions options;

        /// <summary>
        /// The file length taken when the upload starts; every chunk range, query header and
        /// completion check is measured against it.
        /// </summary>
        private long totalLength;
        /// <summary>
        /// Byte count the server has confirmed; written with Interlocked so CommittedBytes reads a
        /// whole 64-bit value from any thread.
        /// </summary>
        private long committedOffset;
        /// <summary>
        /// Consecutive resume-incomplete chunk responses that moved nothing; SetCommittedOffset
        /// clears it as soon as the offset grows.
        /// </summary>
        private int noProgressAttempts;
        /// <summary>
        /// Set only when the server answers a chunk or a state query with success, meaning the
        /// object is stored.
        /// </summary>
        private bool uploadComplete;

        /// <summary>
        /// A non-null value means a pause was requested; Resume completes it with true,
        /// ReleasePause with false.
        /// </summary>
        private TaskCompletionSource<bool> resumeSignal;
        private bool uploadRunning;
        /// <summary>
        /// 0 or 1, switched once by Interlocked.Exchange in Dispose.
        /// </summary>
        private int disposed;

        /// <param name="streamCopier">Defaults to <see cref="StreamCopierFactory.CreateAdvanced"/>.</param>
        public ResumableFileUploader(
            IHttpRequestManager requestManager,
            Uri uri,
            string sourceFile,
            ResumableFileUploaderOptions options,
            IStreamCopier streamCopier = null)
        {
            this.requestManager = requestManager ?? throw new ArgumentNullException(nameof(requestManager));
            // A caller-supplied copier takes precedence; otherwise the factory's advanced copier
            // is used, and its BufferSize also sizes the source streams.
            this.streamCopier = streamCopier ?? StreamCopierFactory.CreateAdvanced();
            StatusMonitorController = new BasicFileUploaderStatusMonitorController();
            // Init runs last, so StatusMonitorController already exists when Init sets the Init
            // status.
            Init(uri, sourceFile, options);
        }

        public Uri Uri { get; private set; }

        public FileInfo SourceFile { get; private set; }

        /// <summary>
        /// The session URL.
        /// </summary>
        public Uri SessionUri { get; private set; }

        /// <summary>
        /// Interlocked.Read keeps the 64-bit read atomic even on 32-bit platforms, while the upload
        /// task writes the field.
        /// </summary>
        public long CommittedBytes => Interlocked.Read(ref committedOffset);

        public IFileUploaderStatusMonitor StatusMonitor => StatusMonitorController;

        private IFileUploaderStatusMonitorController StatusMonitorController { get; }

        private void Init(Uri uri, string sourceFile, ResumableFileUploaderOptions options)
        {
            // The validation call receives uri, sourceFile and options before any property is
            // assigned, and returns the FileInfo kept as SourceFile.
            SourceFile = UploadArguments.Validate(uri, sourceFile, options);

            Uri = uri;
            this.options = options;
            // When StartsSession is false the given uri is itself the session URL, so
            // ProcessUploadAsync queries it instead of opening a new session.
            SessionUri = options.StartsSession ? null : uri;

            StatusMonitorController.SetStatus(UploadStatusType.Init);
        }

        public Task<UploadResult> UploadAsync(QueueId queueId = QueueId.Main, CancellationToken ct = default)
        {
            FileUploaderExtensions.EnsureCanStartUpload(StatusMonitor, Uri, SourceFile);
            return UploadResumableAsync(queueId, ct);
        }

        /// <summary>
        /// Lets the current chunk finish and then parks the upload. Nothing on the
        /// server is touched and the session keeps its committed offset, so
        /// <see cref="Resume"/> continues from that byte. The pause is a client
        /// decision only, it carries no Cloud Storage call of its own. When the
        /// upload has already ended there is nothing to pause and the calls are
        /// ignored.
        /// </summary>
        public void Pause()
        {
            lock (pauseLock)
            {
                // A pause is only recorded while an upload runs and before dispose; a second Pause
                // keeps the signal that already exists.
                if (!uploadRunning || resumeSignal != null || disposed != 0)
                {
                    return;
                }

                // RunContinuationsAsynchronously keeps the upload's continuation from running
                // inline on the thread that calls Resume or Dispose.
                resumeSignal = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            }
        }

        public void Resume()
        {
            TaskCompletionSource<bool> signal;
            lock (pauseLock)
            {
                // The signal is swapped out under the lock and completed outside it; with no
                // pending pause, Resume does nothing.
                signal = resumeSignal;
                resumeSignal = null;
            }

            signal?.TrySetResult(true);
        }

        public void Dispose()
        {
            // Only the first call goes on; repeated Dispose calls return here.
            if (Interlocked.Exchange(ref disposed, 1) == 1)
            {
                return;
            }

            bool running;
            lock (pauseLock)
            {
                running = uploadRunning;
            }

            // Clearing state now would null Uri, SourceFile and options under the running upload,
            // so it only wakes a parked upload, whose false signal makes it stop.
            if (running)
            {
                // The running upload still reads Uri, SourceFile and the progress,
                // it resets through ReleaseWhenDisposed once it is over.
                ReleasePause();
                return;
            }

            Reset();
        }

        private void ReleaseWhenDisposed()
        {
            // Called from the upload's finally block; state is cleared only when Dispose came in
            // while the upload was running.
            if (Volatile.Read(ref disposed) != 0)
            {
                Reset();
            }
        }

        private void Reset()
        {
            lock (pauseLock)
            {
                // Cleared first so a Pause arriving during the reset cannot create a signal that
                // no upload will await.
                uploadRunning = false;
            }

            // Wakes a parked upload with false before the fields it reads are nulled.
            ReleasePause();

            StatusMonitorController.Reset();

            Uri = null;
            SessionUri = null;
            SourceFile = null;
            options = null;
            totalLength = 0;
            Interlocked.Exchange(ref committedOffset, 0);
            noProgressAttempts = 0;
            uploadComplete = false;
            digestCache.Reset();
        }

        private void ReleasePause()
        {
            TaskCompletionSource<bool> signal;
            lock (pauseLock)
            {
                signal = resumeSignal;
                resumeSignal = null;
            }

            // False tells WaitWhilePausedAsync the uploader was disposed, and it then throws
            // OperationCanceledException instead of continuing.
            signal?.TrySetResult(false);
        }

        private async Task<UploadResult> UploadResumableAsync(QueueId queueId, CancellationToken ct)
        {
            lock (pauseLock)
            {
                // Set before any work so that Pause calls made during the upload are accepted.
                uploadRunning = true;
            }

            UploadResult result = null;
            try
            {
                // async method, at this point we don't break current thread...
                result = await ProcessUploadAsync(queueId, ct);
                return result;
            }
            finally
            {
                lock (pauseLock)
                {
                    // Cleared before ReleasePause so no new pause can be recorded after the last
                    // release.
                    uploadRunning = false;
                }

                ReleasePause();
                // PublishFinalStatus receives result, which stays null when ProcessUploadAsync
                // throws before returning.
                FileUploaderExtensions.PublishFinalStatus(StatusMonitorController, result);
                // Runs last because Reset nulls the fields and the status that the steps above
                // still use.
                ReleaseWhenDisposed();
            }
        }

        private async Task<UploadResult> ProcessUploadAsync(QueueId queueId, CancellationToken ct)
        {
            try
            {
                // A null policy means each step in this method runs exactly once.
                var retryPolicy = options?.RetryPolicy;

                // The file can grow between the upload call and the first read of its length.
                SourceFile.Refresh();
                totalLength = SourceFile.Length;

                // An empty file is rejected before any request, so no session is opened for it.
                if (totalLength <= 0)
                {
                    return UploadResult.CreateError(
                        UploadResultStatus.UploadInvalidError,
                        $"Nothing to upload, file is empty: {SourceFile.FullName}");
                }

                StatusMonitorController.StartUpload(totalLength);

                // A non-null result from the session start, after the policy's attempts, ends the
                // upload with that result.
                if (options.StartsSession)
                {
                    var started = await RunAttemptsAsync(
                        retryPolicy,
                        (_, token) => StartSessionAsync(queueId, token),
                        ct);

                    if (started != null)
                    {
                        return started;
                    }
                }
                else
                {
                    // No session was opened here, the session state is read first,
                    // so an interrupted resume carries on from the committed byte.
                    var queried = await RunAttemptsAsync(
                        retryPolicy,
                        (_, token) => QueryCommittedOffsetAsync(queueId, token),
                        ct);

                    if (queried != null)
                    {
                        return queried;
                    }
                }

                // Counts rounds where every byte was reported committed but the server had not yet
                // answered with the stored object; noProgressAttempts tracks stalled chunks
                // separately.
                var noProgressCount = 0;
                while (!uploadComplete)
                {
                    // Each round sends one chunk starting at committedOffset, which the response
                    // handlers move forward.
                    while (!uploadComplete && committedOffset < totalLength)
                    {
                        // Pauses take effect only between chunks, so a chunk in flight always
                        // finishes first.
                        await WaitWhilePausedAsync(ct);
                        // A cancellation here is caught below and turned into a result by
                        // MapError.
                        ct.ThrowIfCancellationRequested();

                        // The attempt index is passed through so that retries of the chunk re-read
                        // the session state first.
                        var attempt = await RunAttemptsAsync(
                            retryPolicy,
                            (chunkAttempt, token) => UploadChunkAsync(chunkAttempt, queueId, token),
                            ct);

                        if (attempt != null)
                        {
                            return attempt;
                        }
                    }

                    if (uploadComplete)
                    {
                        break;
                    }

                    // The chunk request can be lost while the server already stored the
                    // object, the state decides rather than a local guess.
                    if (++noProgressCount > options.MaxNoProgressAttempts)
                    {
                        return UploadResult.CreateError(
                            UploadResultStatus.UploadInvalidError,
                            $"Upload session did not complete the object in {options.MaxNoProgressAttempts} " +
                            $"attempts, it holds {committedOffset} of {totalLength} bytes: {SessionUri}");
                    }

                    // A success answer here sets uploadComplete and ends the outer loop; a
                    // resume-incomplete answer can lower committedOffset, which sends the inner
                    // loop back to work.
                    var queried = await RunAttemptsAsync(
                        retryPolicy,
                        (_, token) => QueryCommittedOffsetAsync(queueId, token),
                        ct);

                    if (queried != null)
                    {
                        return queried;
                    }
                }

                // Reports the full length even when completion came from a query rather than a
                // chunk.
                StatusMonitorController.SetProgress(totalLength);
                return UploadResult.CreateUploaded();
            }
            catch (Exception exception)
            {
                // Every exception, including cancellation and a pause released by Dispose, becomes
                // an UploadResult instead of propagating.
                return MapError(exception);
            }
        }

        /// <summary>
        /// The configured <see cref="UploaderRetryPolicy"/> owns the number of attempts and
        /// the delays, without one a single attempt runs.
        /// </summary>
        private static Task<UploadResult> RunAttemptsAsync(
            UploaderRetryPolicy retryPolicy,
            Func<int, CancellationToken, Task<UploadResult>> attempt,
            CancellationToken ct)
        {
            // Without a policy the step runs once with attempt index 0, so UploadChunkAsync skips
            // its state query.
            if (retryPolicy != null)
            {
                return retryPolicy.SendRequest(attempt, ct);
            }

            return attempt(0, ct);
        }

        private async Task<UploadResult> StartSessionAsync(QueueId queueId, CancellationToken ct)
        {
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Post, Uri);
                request.SetTimeout(options.RequestTimeout);
                // This header marks the POST as the start of a resumable session rather than an
                // object upload.
                request.Headers.TryAddWithoutValidation("x-goog-resumable", "start");

                // The digest goes in the session start, so the stored object can be
                // checked against it.
                if (options.IntegrityCheckEnabled)
                {
                    // The digest covers the whole source file, read through OpenSourceStream with
                    // the copier's buffer size; options.ContentMd5 is passed to the cache along
                    // with the file.
                    var digest = await digestCache.GetOrComputeAsync(
                        SourceFile,
                        options.ContentMd5,
                        OpenSourceStream,
                        streamCopier.BufferSize,
                        ct);

                    // The header value is "md5=" followed by the Base64 of the raw digest bytes.
                    request.Headers.TryAddWithoutValidation("x-goog-hash", "md5=" + Convert.ToBase64String(digest));
                }

                // The start request carries no body, and the content type is set on it so the
                // session takes that type.
                var starting = new ByteArrayContent(Array.Empty<byte>());
                if (options.ContentTypeHeader != null)
                {
                    starting.Headers.ContentType = options.ContentTypeHeader;
                }

                request.Content = starting;

                // The using declaration disposes the response when this method returns.
                using var response = await FileUploaderExtensions.SendAsync(requestManager, request, queueId, ct);
                // The response can still be read after the token fired
                ct.ThrowIfCancellationRequested();

                if (!response.IsSuccessStatusCode)
                {
                    LogFailedResponse("Cannot open the upload session", Uri, response);

                    return UploadResult.CreateError(
                        UploadResultStatus.HttpError,
                        response.ReasonPhrase,
                        response.StatusCode);
                }

                // The location header of the response yields the session URL, resolved against
                // Uri; without it no chunk can be addressed.
                if (!ResumableUploadProtocol.TryGetSessionUri(response, Uri, out var sessionUri))
                {
                    return UploadResult.CreateError(
                        UploadResultStatus.HttpError,
                        $"Upload session was opened without a usable location header: {Uri}",
                        response.StatusCode);
                }

                SessionUri = sessionUri;
                // A new session holds no bytes, so any offset left from an earlier session is
                // dropped.
                Interlocked.Exchange(ref committedOffset, 0);

                if (options.DebugLogEnabled)
                {
                    Log.Debug("Upload session opened for: {Uri}", Uri);
                }

                // Null tells ProcessUploadAsync to go on with the chunk loop.
                return null;
            }
            catch (Exception exception)
            {
                return MapError(exception);
            }
        }

        private async Task<UploadResult> UploadChunkAsync(int attempt, QueueId queueId, CancellationToken ct)
        {
            // A retry must not put bytes of a session that is not in the state this code
            // assumes, the server state is read first and the put carries on from there.
            if (attempt > 0)
            {
                var queried = await QueryCommittedOffsetAsync(queueId, ct);
                // If the query fails its error is returned; if it shows the object stored or all
                // bytes committed, the null result lets the loop in ProcessUploadAsync decide
                // without sending another put.
                if (queried != null || uploadComplete || committedOffset >= totalLength)
                {
                    return queried;
                }
            }

            try
            {
                // The file can change between attempts, only the length is checked.
                SourceFile.Refresh();
                // Only the length is compared, so a same-length edit between chunks is not
                // detected here.
                if (SourceFile.Length != totalLength)
                {
                    return UploadResult.CreateError(
                        UploadResultStatus.UploadInvalidError,
                        $"Source file changed while it was being uploaded: {SourceFile.FullName}");
                }

                // With committedOffset 0, totalLength 5,000,000 and ChunkSize 1,000,000,
                // GetChunkEnd gives 786,432, so this chunk is 786,432 bytes long.
                var chunkStart = committedOffset;
                var chunkEnd = GetChunkEnd(chunkStart);
                var chunkLength = chunkEnd - chunkStart;

                var request = new HttpRequestMessage(HttpMethod.Put, SessionUri);
                // The timeout is derived from the chunk length, so larger chunks get the timeout
                // that GetUploadingTimeout gives for their size.
                request.SetTimeout(options.GetUploadingTimeout(chunkLength));

                // The stream is opened through a factory, so each send reads the file afresh at
                // chunkStart; chunkStart is added to the progress to report absolute file bytes.
                var content = new FileUploadContent(
                    () => OpenChunkStream(chunkStart, chunkLength),
                    chunkLength,
                    streamCopier,
                    progress => StatusMonitorController.SetProgress(chunkStart + progress),
                    ct);
                // The end of a content range is inclusive, so the first example chunk is sent as
                // bytes 0-786431/5000000.
                content.Headers.ContentRange = new System.Net.Http.Headers.ContentRangeHeaderValue(chunkStart, chunkEnd - 1, totalLength);
                request.Content = content;

                using var response = await FileUploaderExtensions.SendAsync(requestManager, request, queueId, ct);
                // The response can still be read after the token fired
                ct.ThrowIfCancellationRequested();

                // The range end is passed on so the handler can tell whether this was the last
                // chunk.
                return ProcessChunkResponse(response, chunkEnd);
            }
            catch (Exception exception)
            {
                return MapError(exception);
            }
        }

        private UploadResult ProcessChunkResponse(HttpResponseMessage response, long chunkEnd)
        {
            if (response.IsSuccessStatusCode)
            {
                if (chunkEnd < totalLength)
                {
                    // A success response to a chunk that was not the last one means the
                    // server stored the object before the whole file arrived.
                    return UploadResult.CreateError(
                        UploadResultStatus.UploadInvalidError,
                        $"Upload session stored the object after {chunkEnd} of {totalLength} bytes: {SessionUri}");
                }

                // Only a success answer to the final chunk marks the upload complete.
                uploadComplete = true;
                SetCommittedOffset(totalLength);
                return null;
            }

            // The session kept some or all of the chunk; the handler reads how far it got.
            if (ResumableUploadProtocol.IsResumeIncomplete(response))
            {
                return ProcessChunkAccepted(response);
            }

            if (ResumableUploadProtocol.IsSessionGone(response))
            {
                // The session is over, the range state cannot be read, this is
                // not a state the upload can continue from.
                Log.Warn("Upload session is gone for: {Uri}, code: {StatusCode}", SessionUri, (int)response.StatusCode);

                return UploadResult.CreateError(
                    UploadResultStatus.HttpError,
                    response.ReasonPhrase,
                    response.StatusCode);
            }

            LogFailedResponse("Cannot upload chunk", SessionUri, response);

            return UploadResult.CreateError(
                UploadResultStatus.HttpError,
                response.ReasonPhrase,
                response.StatusCode);
        }

        private UploadResult ProcessChunkAccepted(HttpResponseMessage response)
        {
            // The server's range must be readable and within the file, otherwise that error ends
            // the upload.
            var parsed = TryReadCommittedOffset(response, out var offset);
            if (parsed != null)
            {
                return parsed;
            }

            // Any forward movement counts as progress, even a partial chunk; the next put starts
            // at the new offset.
            if (offset > committedOffset)
            {
                SetCommittedOffset(offset);
                return null;
            }

            // With MaxNoProgressAttempts = 3, the third consecutive stalled response returns the
            // error below instead of the HttpError.
            noProgressAttempts++;
            if (noProgressAttempts >= options.MaxNoProgressAttempts)
            {
                return UploadResult.CreateError(
                    UploadResultStatus.UploadInvalidError,
                    $"Upload session committed nothing in {noProgressAttempts} attempts, " +
                    $"it holds {offset} of {totalLength} bytes: {SessionUri}");
            }

            Log.Info(
                "Upload session committed nothing of the chunk, it holds {Offset} of {TotalLength} bytes: {Uri}",
                offset, totalLength, SessionUri);

            // Whether another attempt follows is up to the retry policy; a retry with attempt > 0
            // re-queries the session before sending bytes.
            return UploadResult.CreateError(
                UploadResultStatus.HttpError,
                $"Upload session committed no bytes of the chunk: {SessionUri}");
        }

        /// <returns>The error result, or <c>null</c> when the query did not fail.</returns>
        private async Task<UploadResult> QueryCommittedOffsetAsync(QueueId queueId, CancellationToken ct)
        {
            try
            {
                // The state query is a PUT to the session URL, the same verb as a chunk put.
                var request = new HttpRequestMessage(HttpMethod.Put, SessionUri);
                request.SetTimeout(options.RequestTimeout);

                // A status query carries no content, only the total length in its content-range.
                var empty = new ByteArrayContent(Array.Empty<byte>());
                empty.Headers.ContentRange = new System.Net.Http.Headers.ContentRangeHeaderValue(totalLength);
                request.Content = empty;

                using var response = await FileUploaderExtensions.SendAsync(requestManager, request, queueId, ct);
                // The response can still be read after the token fired
                ct.ThrowIfCancellationRequested();

                if (response.IsSuccessStatusCode)
                {
                    uploadComplete = true;
                    SetCommittedOffset(totalLength);
                    return null;
                }

                if (ResumableUploadProtocol.IsResumeIncomplete(response))
                {
                    var parsed = TryReadCommittedOffset(response, out var offset);
                    if (parsed != null)
                    {
                        return parsed;
                    }

                    // The server's offset replaces the local one even when it is lower, so the
                    // next chunk restarts from what the server actually holds.
                    SetCommittedOffset(offset);
                    return null;
                }

                if (ResumableUploadProtocol.IsSessionGone(response))
                {
                    Log.Warn("Upload session is gone for: {Uri}, code: {StatusCode}", SessionUri, (int)response.StatusCode);
                }
                else
                {
                    LogFailedResponse("Cannot read the upload session state", SessionUri, response);
                }

                // A gone session and any other failure both return an HttpError; they differ only
                // in how they are logged.
                return UploadResult.CreateError(
                    UploadResultStatus.HttpError,
                    response.ReasonPhrase,
                    response.StatusCode);
            }
            catch (Exception exception)
            {
                return MapError(exception);
            }
        }

        /// <returns>
        /// The error result when the range cannot be read or the server claims more than was
        /// sent, otherwise <c>null</c> with <paramref name="offset"/> holding the committed
        /// byte count.
        /// </returns>
        private UploadResult TryReadCommittedOffset(HttpResponseMessage response, out long offset)
        {
            // A range that cannot be parsed ends the upload rather than guessing an offset.
            if (!ResumableUploadProtocol.TryGetCommittedOffset(response, out offset))
            {
                // Rebasing the upload on bytes the session never received would corrupt the
                // object silently, there is no safe continuation from here.
                return UploadResult.CreateError(
                    UploadResultStatus.UploadInvalidError,
                    $"Upload session reported a range that cannot be resumed from: {SessionUri}");
            }

            // A server claim above the file length, such as 6,000,000 for a 5,000,000-byte file,
            // is rejected as well.
            if (offset > totalLength)
            {
                return UploadResult.CreateError(
                    UploadResultStatus.UploadInvalidError,
                    $"Upload session holds {offset} bytes of a file that is {totalLength} bytes long: {SessionUri}");
            }

            return null;
        }

        private void SetCommittedOffset(long offset)
        {
            // The stall counter resets only on forward movement; the offset itself is stored
            // whatever its direction.
            if (offset > committedOffset)
            {
                noProgressAttempts = 0;
            }

            Interlocked.Exchange(ref committedOffset, offset);
            StatusMonitorController.SetProgress(offset);
        }

        /// <summary>
        /// An intermediate chunk is cut at a 256 KB multiple when that leaves it non-empty.
        /// </summary>
        private long GetChunkEnd(long chunkStart)
        {
            // The last chunk always ends at totalLength, with no alignment.
            var plannedEnd = Math.Min(chunkStart + options.ChunkSize, totalLength);
            if (plannedEnd >= totalLength)
            {
                return totalLength;
            }

            // With start 786,432, ChunkSize 100,000: planned 886,432 aligns down to 786,432, which
            // is not past the start, so the unaligned 886,432 is used.
            var aligned = plannedEnd - (plannedEnd % 262144L);
            return aligned > chunkStart ? aligned : plannedEnd;
        }

        private async Task WaitWhilePausedAsync(CancellationToken ct)
        {
            TaskCompletionSource<bool> signal;
            lock (pauseLock)
            {
                signal = resumeSignal;
            }

            // No pause, or a signal that is already completed, lets the upload go on without
            // waiting.
            if (signal == null || signal.Task.IsCompleted)
            {
                return;
            }

            if (options.DebugLogEnabled)
            {
                Log.Debug(
                    "Upload paused at {Offset} of {TotalLength} bytes: {Uri}",
                    committedOffset, totalLength, Uri);
            }

            // The status shows Paused while the signal is awaited and goes back to Uploading
            // afterwards.
            StatusMonitorController.SetStatus(UploadStatusType.Paused);

            bool resumed;
            // When ct fires the signal is canceled, so the await throws instead of waiting
            // forever; the registration is disposed once the wait ends.
            await using (ct.Register(() => signal.TrySetCanceled(ct)))
            {
                resumed = await signal.Task.ConfigureAwait(false);
            }

            // A false signal means the uploader was disposed while the upload was parked.
            if (!resumed)
            {
                // ProcessUploadAsync catches this exception and MapError turns it into the result.
                throw new OperationCanceledException($"Uploader was disposed while the upload was paused: {Uri}");
            }

            StatusMonitorController.SetStatus(UploadStatusType.Uploading);
        }

        private Stream OpenSourceStream()
        {
            // Each call opens a new stream on the source file with the copier's buffer size.
            return SourceFile.OpenForUpload(streamCopier.BufferSize);
        }

        private Stream OpenChunkStream(long offset, long length)
        {
            var stream = OpenSourceStream();

            try
            {
                // If wrapping the stream throws, the file stream opened above is disposed before
                // the exception goes on.
                return new BoundedReadStream(stream, offset, length, false);
            }
            catch
            {
                stream.Dispose();
                throw;
            }
        }

        private UploadResult MapError(Exception exception)
        {
            // options may already be null after Reset, so debug logging falls back to off.
            return UploadErrorMapper.Map(exception, Uri, SourceFile, options?.DebugLogEnabled ?? false);
        }

        private void LogFailedResponse(string what, Uri uri, HttpResponseMessage response)
        {
            // Failed responses are logged only when debug logging is enabled; the error result
            // carries the status either way.
            if (!options.DebugLogEnabled)
            {
                return;
            }

            Log.Debug(
                "{What}: {Uri}, code: {StatusCode}, reason: {ReasonPhrase}",
                what, uri, (int)response.StatusCode, response.ReasonPhrase);
        }
    }
}
