/*
 * Downloads one remote file as a series of ranged parts. Each part is fetched by a
 * DownloaderToFile into a numbered "{FilePath}.part.NNNN" file next to the target. The parts are
 * then joined in name order into "{FilePath}.temp", which is moved or replaced onto FilePath.
 * Parts are requested while the last one came back exactly PartSize bytes and the known total is
 * not reached. A non-zero start offset resumes numbering after the part files on disk, and
 * KeepTempFile decides whether parts survive a failed run. Failures come back as DownloaderResult
 * errors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Sydenor.Http.Core;
using Sydenor.Http.Streams;
using PeldaRia.Logging;

namespace Sydenor.Http.Downloader
{
    public class DownloaderToLargeFile : IFileDownloader
    {
        #region Private fields
        
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        private readonly IHttpRequestManager requestManager;
        /// <summary>
        /// Absolute byte offset reached by completed parts; DownloadInternalAsync sets it to the
        /// start offset and moves it forward after each successful part.
        /// </summary>
        private long downloaded = 0;
        /// <summary>
        /// The DownloaderToFile for the part being fetched; it is replaced on each loop pass and
        /// read by DownloadedBytes.
        /// </summary>
        private DownloaderToFile downloader;
        private readonly IStreamCopier streamCopier;
        #endregion
        
        #region Constructors & static methods
        
        /// <summary>
        /// 150,000,000 bytes per part, so a 320,000,000-byte file is fetched as parts of
        /// 150,000,000, 150,000,000 and 20,000,000 bytes.
        /// </summary>
        public const long DefaultPartSize = 150000000;

        public DownloaderToLargeFile(IHttpRequestManager httpRequestManager, string requestUri,
            string targetFilePath, long partSize = DefaultPartSize)
            : this(httpRequestManager, CreateUri(requestUri), targetFilePath, partSize)
        {
        }

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="httpRequestManager">Http operation manager for download queuing</param>
        /// <param name="requestUri">Request uri of the file</param>
        /// <param name="targetFilePath">File path the downloaded file will have</param>
        /// <param name="partSize">Maximum size of one downloaded part in bytes</param>
        public DownloaderToLargeFile(IHttpRequestManager httpRequestManager, Uri requestUri,
            string targetFilePath, long partSize = DefaultPartSize)
        {
            requestManager = httpRequestManager ?? throw new ArgumentNullException(nameof(httpRequestManager));
            RequestUri = requestUri ?? throw new ArgumentNullException(nameof(requestUri));
            PartSize = partSize > 0
                ? partSize
                : throw new ArgumentException($"Argument: {partSize} is less or equal zero");

            FilePath = !string.IsNullOrEmpty(targetFilePath)
                ? targetFilePath
                : throw new ArgumentNullException(nameof(targetFilePath));

            // Part files and the joined temp file are created in this directory, so a bare file
            // name with no directory part is rejected here.
            TargetDirPath = Path.GetDirectoryName(FilePath);
            if (string.IsNullOrEmpty(TargetDirPath))
                throw new ArgumentException("Cannot get parent dir from " + FilePath);

            Validator = new FileDownloaderValidator();
            streamCopier = StreamCopierFactory.CreateAdvanced();
        }

        private static Uri CreateUri(string requestUri)
        {
            if (!string.IsNullOrEmpty(requestUri))
                return new Uri(requestUri);

            throw new ArgumentNullException(nameof(requestUri));
        }

        #endregion

        #region Properties

        public Uri RequestUri { get; }

        private long PartSize { get; }


        public bool KeepTempFile { get; set; }

        public TimeSpan RequestTimeout { get; set; } = Downloader.DefaultRequestTimeout;

        /// <summary>
        ///     Local file path the downloaded data will be stored to.
        /// </summary>
        public string FilePath { get; }

        /// <summary>
        ///     Validator which is used for result file validation
        /// </summary>
        public FileDownloaderValidator Validator { get; }

        /// <summary>
        ///     Local directory path the downloaded data will be stored to.
        /// </summary>
        private string TargetDirPath { get; }

        /// <summary>
        ///     Local temporary file path (downloaded data are firstly stored into this temp file).
        /// </summary>
        private string TempFilePath => FilePath + ".temp";

        /// <summary>
        ///     Count of bytes currently downloaded
        /// </summary>
        public long DownloadedBytes
        {
            get
            {
                var actualLength = downloader?.DownloadedBytes ?? 0;
                // Prefers the current part downloader's count and falls back to the completed
                // offset while that count is zero, for example right after a new part downloader
                // is created.
                return actualLength != 0 ? actualLength : downloaded;
            }
        }

        /// <summary>
        ///     Size of content in bytes
        /// </summary>
        public long ContentLength { get; private set; }

        /// <summary>
        ///     ETag of the resource. (Entity tag is an identifier for a specific version of a resource)
        /// </summary>
        public string ETag { get; set; }

        /// <summary>
        ///     LastModified of the resource.
        /// </summary>
        public DateTimeOffset? LastModified { get; set; }

        public int PartsDownloaded { get; private set; }

        public DownloaderRetryPolicy RetryPolicy { get; set; }

        #endregion
        #region Methods

        #region IDownloader

        /// <summary>
        ///     Downloads asynchronously and saves file into a temporary files with suffix ".part.{number}". Then these parts are merged back in right order.
        ///     Temporary files will be removed if downloading is successfull.
        /// </summary>
        /// <param name="queueId">Id of the queue.</param>
        /// <param name="from">Byte index of a remote file the downloading starts from.</param>
        /// <param name="ct">Cancellation token of operation.</param>
        /// <returns>Result of the download.</returns>
        public async Task<DownloaderResult> DownloadAsync(QueueId queueId, long from, CancellationToken ct)
        {
            try
            {
                // Any exception escaping the internal download, cancellation included, is logged
                // and removes all part files whatever KeepTempFile says, then comes back as
                // DownloadInvalidError.
                return await DownloadInternalAsync(queueId, from, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                Log.Warn(e, "Internal downloader error: {Message}", e.Message);
                CleanUpTempParts();
                return DownloaderResult.CreateError(DownloaderResultStatus.DownloadInvalidError);
            }
        }

        public Task<DownloaderResult> DownloadAsync(QueueId queueId)
        {
            return DownloadAsync(queueId, CancellationToken.None);
        }

        /// <summary>
        ///     Downloads asynchronously and saves the file with the specified url.
        /// </summary>
        /// <param name="queueId">Id of the queue.</param>
        /// <param name="token">Cancellation token of operation.</param>
        /// <returns>Result of the download.</returns>
        public Task<DownloaderResult> DownloadAsync(QueueId queueId, CancellationToken token)
        {
            return DownloadAsync(queueId, 0, token);
        }

        #endregion

        #region Private methods

        private async Task<DownloaderResult> DownloadInternalAsync(QueueId queueId, long from, CancellationToken ct)
        {
            long? totalLength = null;
            downloaded = from;
            // When resuming, the next part index equals the number of part files already present,
            // so new parts are numbered after them; from supplies the byte offset and the file
            // count supplies the index.
            PartsDownloaded = SetupDownloadedParts(from);

            DownloaderResult response;

            long delta;

            do
            {
                downloader = new DownloaderToFile(requestManager, RequestUri,
                    CreateFile(PartsDownloaded), streamCopier)
                {
                    RetryPolicy = RetryPolicy,
                    RequestTimeout = RequestTimeout,
                    ETag = ETag,
                    KeepTempFile = KeepTempFile,
                    LastModified = LastModified
                };

                delta = 0;
                // Each part starts at the current absolute offset, with PartSize passed as the
                // size limit for that part.
                response = await downloader
                    .DownloadAsync(queueId, downloaded, PartSize, ct)
                    .ConfigureAwait(false);

                if (response.Status == DownloaderResultStatus.Downloaded)
                {
                    // A part that reports success but holds fewer bytes than its ContentLength is
                    // treated as corrupted: its temp file is deleted and the result becomes
                    // HttpError, which ends the loop because delta stays 0.
                    if (downloader.DownloadedBytes > 0 && downloader.DownloadedBytes < downloader.ContentLength)
                    {
                        try
                        {
                            if (File.Exists(downloader.TmpFilePath))
                                File.Delete(downloader.TmpFilePath);
                        }
                        catch (Exception e)
                        {
                            Log.Warn(e, "Downloader temp file clear has failed after corrupted segment download");
                        }

                        response = DownloaderResult.CreateError(DownloaderResultStatus.HttpError);
                    }
                    else
                    {
                        // The part downloader's ContentLength is used as the new absolute offset,
                        // so delta is the size of this part. Going from 150,000,000 to 300,000,000
                        // gives 150,000,000, equal to PartSize, and the loop goes on; a final part
                        // ending at 320,000,000 gives 20,000,000 and stops it.
                        delta = downloader.ContentLength - downloaded;
                        downloaded = downloader.ContentLength;
                        // The total size comes from the first completed part and is kept; while no
                        // total is known, ContentLength falls back to the latest part's end
                        // offset.
                        totalLength ??= downloader.TotalLength;
                        ContentLength = totalLength ?? downloader.ContentLength;
                        PartsDownloaded++;
                    }
                }
            } while (delta == PartSize && (totalLength == null || downloaded < totalLength.Value));

            // ETag and LastModified are copied from the last part downloader only on success,
            // before the parts are joined.
            if (response.Status == DownloaderResultStatus.Downloaded)
            {
                ETag = downloader.ETag;
                LastModified = downloader.LastModified;

                response = await ProcessSuccessDownloadAsync();
            }

            // On failure with KeepTempFile set, the part files stay on disk, so a later call with
            // a non-zero from can resume after them.
            if (response.Status == DownloaderResultStatus.Downloaded || !KeepTempFile)
                CleanUpTempParts();

            return response;
        }

        private int SetupDownloadedParts(long from)
        {
            if (from == 0)
                return 0;

            var files = GetPartsFiles();
            return files.Count;
        }

        private async Task<DownloaderResult> ProcessSuccessDownloadAsync()
        {
            DownloaderResult response;
            try
            {
                // Validation runs before joining; a failing validator throws into the catch below,
                // which removes the target, the temp file and all parts and returns IOError.
                if (!Validator.Validate(this))
                    throw new InvalidOperationException("Downloader is not valid");

                var files = GetPartsFiles();

                // FileMode.Create truncates any temp file left from an earlier run, and the parts
                // are appended in the sorted order from GetPartsFiles.
                using (var targetFileStream =
                             new FileStream(TempFilePath, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    foreach (var file in files)
                    {
                        using var partStream =
                            new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read);
                        await partStream.CopyToAsync(targetFileStream).ConfigureAwait(false);
                    }

                    await targetFileStream.FlushAsync().ConfigureAwait(false);
                }

                // An existing FilePath is replaced by the joined temp file.
                if (File.Exists(FilePath))
                    File.Replace(TempFilePath, FilePath, null);
                else
                    File.Move(TempFilePath, FilePath);

                response = DownloaderResult.CreateDownloaded();
            }
            catch (Exception e)
            {
                // The existing target file is deleted as well, so after a failed validation or
                // join no file remains at FilePath.
                DeleteTargetFile();
                DeleteTempTargetFile();
                CleanUpTempParts();
                response = DownloaderResult.CreateError(DownloaderResultStatus.IOError, e.Message);
            }


            return response;
        }

        private void DeleteTargetFile()
        {
            if (!File.Exists(FilePath)) return;
            try
            {
                File.Delete(FilePath);
            }
            catch (Exception e)
            {
                Log.Warn(e, "Target file: {FilePath} cannot be deleted, cause: {Message}", FilePath, e.Message);
            }
        }

        private void DeleteTempTargetFile()
        {
            if (!File.Exists(TempFilePath)) return;
            try
            {
                File.Delete(TempFilePath);
            }
            catch (Exception e)
            {
                Log.Warn(e, "Temporary target file: {TempFilePath} cannot be deleted, cause: {Message}", TempFilePath,
                    e.Message);
            }
        }

        private void CleanUpTempParts()
        {
            foreach (var file in GetPartsFiles())
            {
                try
                {
                    File.Delete(file);
                }
                catch (Exception e)
                {
                    Log.Warn(e, "Temp file: {FilePath} cannot be deleted, cause: {Messaage}", file, e.Message);
                }
            }
        }

        private List<string> GetPartsFiles()
        {
            // Matches every file in the target directory whose name is the target name followed by
            // ".part"; sorting by full path keeps the zero-padded indexes in numeric order.
            return Directory.GetFiles(TargetDirPath, Path.GetFileName(FilePath) + ".part*")
                .OrderBy(f => f)
                .ToList();
        }

        private string CreateFile(int index)
        {
            // Index 7 gives "{FilePath}.part.0007"; padding to four digits keeps name order equal
            // to numeric order for indexes up to 9999.
            return $"{FilePath}.part.{index:0000}";
        }
        #endregion
        #endregion
    }
}
