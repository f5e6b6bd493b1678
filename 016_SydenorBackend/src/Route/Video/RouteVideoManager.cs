/*
 * Keeps per-route video download state in memory, stores each route's video record through a
 * data-access object, and keeps the files on disk in step with both. Init rebuilds the in-memory
 * table from stored records and the files that survive, and is meant to run before the other
 * calls. Starting or resuming a download replaces the route's table entry and runs the transfer on
 * a long-running task. When the transfer ends, the outcome goes back to the UI thread through the
 * DownloadCompleted event. Status, progress and free-space checks are all worked out from the
 * table entry and from the final, partial (.part) and merge-output (.temp) files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.Route.Messages;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Storage;
using Sydenor.Backend.User.Settings;
using Sydenor.Backend.Utils;
using Sydenor.Backend.Utils.IO;
using Sydenor.Http.Core;
using Sydenor.Http.Downloader;
using Sydenor.Http.Retry;
using PeldaRia.Common;
using PeldaRia.Logging;
using PeldaRia.Utils;
using PeldaRia.Utils.Threading;

namespace Sydenor.Backend.Route.Video
{
    public class RouteVideoManager
        : EventAggregatorSubscriber
        , IRouteVideoManager
        , IHandle<UserSettingsLocalChangedMessage>
    {
        /// <summary>
        /// Used only to name files that go into the user's download folder, as routeId plus this
        /// extension.
        /// </summary>
        private const string VideoExtension = ".mp4";
        /// <summary>
        /// Partial-download files are found with a wildcard around this extension, so more than one
        /// per route can match and their sizes are added together.
        /// </summary>
        private const string TempExtension = ".part";
        /// <summary>
        /// Merge output lives next to the final video path with this suffix added.
        /// </summary>
        private const string MergeExtension = ".temp";
        
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        private readonly RouteVideoDao dao;
        /// <summary>
        /// One entry per route that has a restored, running or finished download. Status, progress
        /// and the space reservations are all read from here.
        /// </summary>
        private readonly Dictionary<int, VideoDownloadData> videoData = new Dictionary<int, VideoDownloadData>();
        private static readonly TimeSpan VideoDownloadRequestTimeout = TimeSpan.FromSeconds(15);

        /// <summary>
        /// Filled only while Init runs, so GetVideoInfo can find a record before its route has been
        /// added to videoData.
        /// </summary>
        private List<RouteVideoInfo> initVideoInfos;
        private readonly IDownloaderFactory downloaderFactory;
        
        /// <summary>
        /// Detailed logging needs both the logger's debug level and the app's debug switch for this
        /// manager.
        /// </summary>
        private static bool Debug => Log.IsDebugEnabled && AppConfig.Debug.DebugRouteVideoManager;

        public RouteVideoManager(LargeFilesStorageManager storageManager, IDownloaderFactory downloaderFactory)
            : base(null, true)
        {
            dao = new RouteVideoDao(storageManager);
            this.downloaderFactory = downloaderFactory ?? throw new ArgumentNullException(nameof(downloaderFactory));
        }
        
        public string DownloadFolder { get; set; }

        /// <summary>
        /// Rebuilds videoData from the stored records. A finished file gives a Done entry and is
        /// deleted if its size does not match the record. Usable partial files give a Paused entry.
        /// A record with no files at all is dropped.
        /// </summary>
        public void Init()
        {
            if (Debug) Log.Debug("Default route videos path: {VideoDir}", dao.GetVideosDir());
            initVideoInfos = dao.LoadAll();
            try
            {
                foreach (var videoInfo in initVideoInfos)
                {
                    if (ContainsVideoFile(videoInfo.RouteId))
                    {
                        var download = new VideoDownloadData
                        {
                            Info = videoInfo,
                            Result = DownloaderResult.CreateDownloaded()
                        };
                        videoData.Add(videoInfo.RouteId, download);

                        // The entry is added first, so the size check can find the record through
                        // GetVideoInfo.
                        if (!IsValidVideoFile(videoInfo.RouteId, doLog: true))
                        {
                            DeleteVideo(videoInfo.RouteId);
                        }
                    }
                    else if (ContainsTempVideoFile(videoInfo.RouteId))
                    {
                        var partialSize = GetVideoTempFileSize(videoInfo.RouteId);
                        // A partial download is kept only if it holds at least 1 MiB (1,048,576
                        // bytes) and no more than the expected size. For example, 512 KiB of
                        // parts, or 120 MB of parts for a 100 MB video, are thrown away.
                        if (partialSize < 1024 * 1024 || partialSize > videoInfo.Size)
                        {
                            DeleteVideoTempFiles(videoInfo.RouteId);
                            dao.Delete(videoInfo.RouteId);
                            Log.Info("Temp files for route {RouteId} were deleted, because file oversize or less then 1MB [File size: {FilesSize}]",
                                videoInfo.RouteId, partialSize);
                        }
                        else
                        {
                            // A cancelled result with Paused set maps to the Paused status, which
                            // lets ResumeVideoDownloadAsync pick it up.
                            var download = new VideoDownloadData
                            {
                                Info = videoInfo,
                                Result = DownloaderResult.CreateCancelled(),
                                Paused = true
                            };
                            videoData.Add(videoInfo.RouteId, download);   
                        }
                    }
                    else
                    {
                        // No final or partial file is left, but a merge output may still be there,
                        // so it is removed together with the record.
                        DeleteVideoMergeOutputFile(GetVideoFilePath(videoInfo.RouteId));
                        dao.Delete(videoInfo.RouteId);
                    }
                }
            }
            finally
            {
                // Cleared even when an exception is thrown, so the fallback lookup in GetVideoInfo
                // only works during Init.
                initVideoInfos = null;
            }
        }

        /// <summary>
        /// Reads the stored records rather than videoData, so it works whether or not Init has run.
        /// It deletes temp and merge files and the record for every route that has any of them.
        /// </summary>
        public void RemoveAllTempFiles()
        {
            foreach (var videoInfo in dao.LoadAll())
            {
                if (ContainsTempVideoFile(videoInfo.RouteId) ||
                    ContainsVideoMergeOutputFile(videoInfo.RouteId))
                {
                    DeleteVideoTempFiles(videoInfo.RouteId);
                    dao.Delete(videoInfo.RouteId);
                    Log.Info("Video temp files for route {RouteId} were deleted, cause: app update", videoInfo.RouteId);
                }
            }
        }

        /// <summary>
        /// Returns a new list, so callers can keep it while videoData changes.
        /// </summary>
        public IReadOnlyList<RouteVideoInfo> GetVideoInfos()
        {
            var videoInfos = new List<RouteVideoInfo>();
            foreach (var kvp in videoData)
            {
                videoInfos.Add(kvp.Value.Info);
            }
            return videoInfos;
        }
        
        /// <summary>
        /// Looks in videoData first. During Init it falls back to the stored records that are being
        /// processed, and otherwise returns null.
        /// </summary>
        public RouteVideoInfo GetVideoInfo(int routeId)
        {
            if (videoData.TryGetValue(routeId, out var download))
            {
                return download.Info;
            }
            return initVideoInfos?.FirstOrDefault(v => v.RouteId == routeId);
        }

        // Path only for video files selected by user
        public string GetVideoInfoPath(int routeId)
        {
            var found = GetVideoInfo(routeId);
            if (found == null || found.Path.IsNullOrEmpty()) return null;
            return found.Path;
        }
        
        // Can not delete downloading videos
        public bool DeleteVideo(int routeId)
        {
            // Running is the only status refused. Pausing, Cancelling, Paused and the others all
            // go ahead and delete files.
            if (GetVideoDownloadStatus(routeId) == RouteVideoDownloadStatus.Running)
            {
                Log.Warn($"Trying to delete video for route {routeId} while video download is in progress.");
                return false;
            }
            
            Log.Info($"Deleting video for route {routeId}...");

            DeleteVideoFile(routeId);
            DeleteVideoTempFiles(routeId);
            dao.Delete(routeId);
            videoData.Remove(routeId);
            // The message is sent with removed set so listeners can tell a deletion from a newly
            // started download.
            messenger?.PublishOnBackgroundThread(new RouteVideoDownloadedMessage(routeId, removed: true));
            return true;
        }

        /// <summary>
        /// Runs one transfer from byte offset from, writing to the user-chosen path or the default
        /// one. It records the result on the entry, then hands status handling to the UI thread.
        /// </summary>
        private async Task StartVideoDownloadAsync(RouteVideoInfo videoInfo, long from = 0)
        {
            var videoFilePath = videoInfo.Path.IsNullOrEmpty()
                ? GetVideoFilePath(videoInfo.RouteId)
                : videoInfo.Path;

            FilesystemUtils.EnsureDirsForFile(videoFilePath);
            // Any old merge output is removed before the new downloader writes.
            DeleteVideoMergeOutputFile(videoFilePath);
            
            // The old entry is removed first so that Add cannot throw on a duplicate key. After
            // this, status queries see the new Running entry.
            videoData.Remove(videoInfo.RouteId);
            var data = new VideoDownloadData
            {
                Info = videoInfo,
                Paused = false,
                Running = true,
                Downloader = new VideoDownloaderToFile(videoInfo, videoFilePath, downloaderFactory)
                {
                    KeepTempFile = true,
                    RetryPolicy = new DownloaderRetryPolicy(5, TransferRetryPolicy<DownloaderResult>.ExpDelayGenerator),
                    RequestTimeout = VideoDownloadRequestTimeout
                },
                CancellationTokenSource = new CancellationTokenSource()
            };
            videoData.Add(videoInfo.RouteId, data);
            

            // StartNew with an async lambda returns a task that wraps a task. Unwrap waits for the
            // download itself, and LongRunning keeps it off the shared pool threads.
            var downloaderResult = data.Result = await Task.Factory.StartNew(async () => await
                    data.Downloader.DownloadAsync(QueueId.Videos, @from, data.CancellationTokenSource.Token)
                        .ConfigureAwait(false), // This is important so we don't hold Unity main thread too long.
                    TaskCreationOptions.LongRunning)
                .Unwrap().ConfigureAwait(false);
            // Running is cleared before the status is read, so the status comes from Result and
            // DeleteVideo is no longer refused.
            data.Running = false;

            bool hasFileError = false;
            if (data.Result.IsError)
            {
                Log.Error(
                    "Video download failed [Route: {RouteId}, quality: {Quality}, status: {Status}, error: {ErrorText}, downloaded: {DownloadedBytes}, expected size: {VideoSize}, free space: {FreeSpace}]",
                    videoInfo.RouteId, videoInfo.Quality, data.Result.Status,
                    data.Result.ErrorText, GetVideoTempFileSize(videoInfo.RouteId), videoInfo.Size, FilesystemUtils.GetFreeSpace(GetVolumePath(videoFilePath)));
            }
            else if (data.Result.IsCancelled)
            {
                if (Debug) Log.Debug("Video download {RouteId} canceled/paused: {Result}", data.Info?.RouteId, data.Result);
            }
            else if (!new FileInfo(data.Downloader.FilePath).Exists && !data.Paused)
            {
                Log.Error("Video download finished - downloaded video file does not exist [route - {RouteId}, quality {Quality}]",
                    videoInfo.RouteId, videoInfo.Quality);
                hasFileError = true;
            }
            
            // The status is worked out here on the background thread, before the UI callback runs.
            var downloadStatus = hasFileError ? RouteVideoDownloadStatus.Failed : GetVideoDownloadStatus(videoInfo.RouteId);

            // we can only open dialog window on the main thread:
            Execute.BeginOnUIThread(() =>
            {
                if (downloadStatus == RouteVideoDownloadStatus.Failed || downloadStatus == RouteVideoDownloadStatus.Cancelled)
                {
                    // A failed or cancelled download that left no partial file cannot be resumed,
                    // so its record is removed as well.
                    if (!ContainsTempVideoFile(videoInfo.RouteId)) DeleteVideo(videoInfo.RouteId);
                }
                DownloadCompleted(videoInfo.RouteId, downloadStatus);
            });
        }

        /// <summary>
        /// Returns false without changes if the route already has a record. Otherwise it clears
        /// leftover files and the record, checks folder access, saves the new record and starts the
        /// download without waiting for it.
        /// </summary>
        public bool StartVideoDownloadAsync(
            int routeId, RouteVideoData routeVideoData, int generation, string name, out bool unauthorizedAccess)
        {
            // Only an explicit false counts as denied. A null access result, meaning unknown, lets
            // the download go ahead.
            bool HasDeniedAccess(bool? access) => access.HasValue && access.Value == false;
            
            var videoInfo = GetVideoInfo(routeId);
            if (videoInfo != null)
            {
                unauthorizedAccess = false;
                return false;
            }

            // Leftover files are deleted before CreateVideoInfo decides the new path, so this uses
            // the path that was in force before.
            DeleteVideoFile(routeId);
            DeleteVideoTempFiles(routeId);
            dao.Delete(routeId);

            videoInfo = CreateVideoInfo(routeId, routeVideoData, generation, name);
            var videoDir = Path.GetDirectoryName(
                videoInfo.Path.IsNullOrEmpty() ? GetVideoFilePath(videoInfo.RouteId) : videoInfo.Path);
            var accessDenied =
                HasDeniedAccess(FileUtils.CheckFolderReadAccess(videoDir)) ||
                HasDeniedAccess(FileUtils.CheckFolderWriteAccess(videoDir));
            if (accessDenied)
            {
                unauthorizedAccess = true;
                return false;
            }
            
            // The record is saved before the transfer starts, so Init can restore it as Paused if
            // the app stops partway.
            dao.Save(videoInfo);
            StartVideoDownloadAsync(videoInfo).AsyncCall();
            messenger?.PublishOnBackgroundThread(new RouteVideoDownloadedMessage(routeId, removed: false));
            unauthorizedAccess = false;
            return true;
        }

        /// <summary>
        /// Only Paused or Failed downloads that still have partial files can be resumed. Space is
        /// checked before the transfer restarts from the number of bytes already on disk.
        /// </summary>
        public ResumeVideoDownloadResult ResumeVideoDownloadAsync(int routeId)
        {
            if (!CanResumeVideoDownload(routeId))
            {
                return ResumeVideoDownloadResult.NotResumable;
            }

            var videoInfo = GetVideoInfo(routeId);
            var from = GetVideoDownloadedBytes(routeId);

            if (!HasFreeSpaceToResumeVideoDownload(routeId))
            {
                return ResumeVideoDownloadResult.NotEnoughSpace;
            }

            // The parts already cover the whole size but were never merged into the video. For
            // example, 100 MB of parts for a 100 MB video are deleted and the download restarts at
            // 0.
            if (from >= videoInfo.Size)
            {
                Log.Warn(
                    "Video download is complete but was not merged, starting it over [Route: {RouteId}, downloaded: {DownloadedBytes}, size: {VideoSize}]",
                    routeId, from, videoInfo.Size);
                DeleteVideoTempFiles(routeId);
                from = 0;
            }
            
            StartVideoDownloadAsync(videoInfo, from).AsyncCall();
            return ResumeVideoDownloadResult.Resumed;
        }

        public void PauseVideoDownload(int routeId)
        {
            CancelVideoDownload(routeId, pause: true);
        }

        /// <summary>
        /// Pauses only the Running entries and returns their route ids. Entries that are already
        /// Pausing, Cancelling or finished are left alone.
        /// </summary>
        public List<int> PauseAllVideoDownloads()
        {
            var pausedRoutes = new List<int>();
            foreach (var routeId in videoData.Keys)
            {
                var status = GetVideoDownloadStatus(routeId);
                if (status != RouteVideoDownloadStatus.Running) continue;
                
                PauseVideoDownload(routeId);
                pausedRoutes.Add(routeId);
            }
            
            Log.Info("{Name}: {PausedIds}", nameof(PauseAllVideoDownloads), pausedRoutes);
            return pausedRoutes;
        }

        public void CancelVideoDownload(int routeId)
        {
            CancelVideoDownload(routeId, pause: false);
        }

        /// <summary>
        /// Running downloads are paused rather than cancelled, so they keep their partial files and
        /// can be restored by the next Init.
        /// </summary>
        protected override void DoDisposeManaged()
        {
            foreach (var routeId in videoData.Keys)
            {
                var status = GetVideoDownloadStatus(routeId);
                if (status != RouteVideoDownloadStatus.Running) continue;

                PauseVideoDownload(routeId);
            }
            
            base.DoDisposeManaged();
        }

        /// <summary>
        /// Starts with an empty handler, so it can be raised without a null check.
        /// </summary>
        public event Action<int, RouteVideoDownloadStatus> DownloadCompleted = (a, b) => { };

        private bool CanResumeVideoDownload(int routeId)
        {
            var status = GetVideoDownloadStatus(routeId);
            switch (status)
            {
                case RouteVideoDownloadStatus.Paused:
                case RouteVideoDownloadStatus.Failed:
                    return ContainsTempVideoFile(routeId);
            }
            return false;
        }

        /// <summary>
        /// Sets Paused and the downloader's KeepTempFile from the pause flag, then fires the token.
        /// A second call after cancellation has been requested does nothing, so a pause cannot be
        /// turned into a cancel later.
        /// </summary>
        private void CancelVideoDownload(int routeId, bool pause)
        {
            var data = GetVideoDownloadData(routeId);
            if (data == null) return;
            // An entry restored by Init has no download to stop, so it is left as it is.
            if (data.CancellationTokenSource == null) return;
            if (data.CancellationTokenSource.IsCancellationRequested) return;
            data.Paused = pause;
            data.Downloader.KeepTempFile = pause;
            data.CancellationTokenSource.Cancel();
        }

        /// <summary>
        /// Maps an entry to a status. No entry gives None. A running entry is Running, Pausing or
        /// Cancelling, depending on the token and the Paused flag. A finished entry is Done, Paused
        /// or Cancelled, and anything else, including NotModified, is Failed.
        /// </summary>
        public RouteVideoDownloadStatus GetVideoDownloadStatus(int routeId)
        {
            var data = GetVideoDownloadData(routeId);
            
            if (data == null) return RouteVideoDownloadStatus.None;
            if (data.Running)
            {
                if (data.CancellationTokenSource.IsCancellationRequested)
                {
                    if (data.Paused) return RouteVideoDownloadStatus.Pausing;
                    return RouteVideoDownloadStatus.Cancelling;
                }
                return RouteVideoDownloadStatus.Running;
            }
            if (data.Result.Status == DownloaderResultStatus.Downloaded) return RouteVideoDownloadStatus.Done;
            if (data.Result.Status == DownloaderResultStatus.NotModified)
            {
                Log.Error("GetVideoDownloadStatus should never be {DownloaderStatus}", DownloaderResultStatus.NotModified);
                return RouteVideoDownloadStatus.Failed;
            }
            
            if (data.Result.IsCancelled)
            {
                if (data.Paused) return RouteVideoDownloadStatus.Paused;
                return RouteVideoDownloadStatus.Cancelled;
            }

            return RouteVideoDownloadStatus.Failed;
        }
        
        /// <summary>
        /// An unknown route gives an empty progress object rather than null.
        /// </summary>
        public RouteVideoDownloadProgress GetVideoDownloadProgress(int routeId)
        {
            var videoInfo = GetVideoInfo(routeId);
            if (videoInfo == null) return new RouteVideoDownloadProgress();

            return new RouteVideoDownloadProgress
            {
                DownloadedBytes = GetVideoDownloadedBytes(routeId),
                TotalBytes = videoInfo.Size
            };
        }

        /// <summary>
        /// Free space in the videos folder, less the bytes that every unfinished download still
        /// needs. Returns null when the free space cannot be read.
        /// </summary>
        public long? GetFreeSpaceForVideoDownload()
        {
            return GetFreeSpaceForVideoDownload(dao.GetVideosDir(), reservedRouteId => true);
        }

        /// <summary>
        /// Checks space for a fresh download of videoSize bytes. This route's own reservation is
        /// left out, and the bytes its current files take are counted as freed if they sit on the
        /// destination's volume.
        /// </summary>
        public bool HasFreeSpaceForVideoDownload(int routeId, long videoSize)
        {
            var destinationVideoPath = GetVideoDownloadTargetPath(routeId);
            var freeSpace = GetFreeSpaceForVideoDownload(
                destinationVideoPath,
                reservedRouteId => reservedRouteId != routeId);

            var freedBytes = VideoDownloadSpace.GetFreedBytes(
                replacedVideoPath: GetVideoFilePath(routeId),
                destinationVideoPath,
                GetVideoOccupiedBytes(routeId));

            return HasFreeSpace(freeSpace, videoSize, freedBytes);
        }

        /// <summary>
        /// Reserves this route's remaining bytes and those of every active download, then needs
        /// only a non-negative result. For example, 500 MB free with this route needing 60+100 MB
        /// and another active one needing 200 MB leaves 140 MB, which passes.
        /// </summary>
        private bool HasFreeSpaceToResumeVideoDownload(int routeId)
        {
            var freeSpace = GetFreeSpaceForVideoDownload(
                GetVideoFilePath(routeId),
                reservedRouteId => reservedRouteId == routeId || IsVideoDownloadRunning(reservedRouteId));

            // Resuming keeps already downloaded bytes and only downloads the remaining part.
            return HasFreeSpace(freeSpace, videoSize: 0, freedBytes: 0);
        }

        private bool HasFreeSpace(long? freeSpace, long videoSize, long freedBytes)
        {
            var requiredBytes = VideoDownloadSpace.GetRequiredBytes(videoSize, freedBytes);
            if (VideoDownloadSpace.HasEnoughSpace(freeSpace, requiredBytes)) return true;
            
            Log.Warn("Not enough disk space for video download [Required: {RequiredBytes}, free: {FreeSpace}, video size: {VideoSize}, freed bytes: {FreedBytes}]",
                requiredBytes, freeSpace, videoSize, freedBytes);

            return false;
        }

        /// <summary>
        /// Free space reads -1 when it is unknown, and that becomes null, which HasEnoughSpace
        /// accepts. Otherwise the reservations of matching unfinished downloads on the same volume
        /// are subtracted.
        /// </summary>
        private long? GetFreeSpaceForVideoDownload(string videoFilePath, Func<int, bool> isReserved)
        {
            var volumePath = GetVolumePath(videoFilePath);
            var freeSpace = FilesystemUtils.GetFreeSpace(volumePath);
            if (Debug)
            {
                Log.Debug(
                    "Route videos path: {VideosDir}; available space: {FreeSpace}", volumePath,
                    Units.FormatMemory(freeSpace));
            }

            if (freeSpace == -1)
            {
                return null;
            }

            var reservedBytes = VideoDownloadSpace.GetReservedBytes(
                GetUnfinishedDownloads(videoFilePath, isReserved));
            return freeSpace - reservedBytes;
        }

        /// <summary>
        /// Yields lazily and skips Done entries, routes the predicate rejects, and routes on
        /// another volume. Every videoData entry carries Info, so reading Size does not hit null.
        /// </summary>
        private IEnumerable<(long VideoSize, long DownloadedBytes, long MergeOutputBytes)> GetUnfinishedDownloads(
            string videoFilePath, Func<int, bool> isReserved)
        {
            foreach (var routeId in videoData.Keys)
            {
                var status = GetVideoDownloadStatus(routeId);
                if (status == RouteVideoDownloadStatus.Done) continue;
                if (!isReserved(routeId)) continue;
                if (!VideoDownloadSpace.IsOnSameVolume(GetVideoFilePath(routeId), videoFilePath)) continue;

                yield return (GetVideoInfo(routeId).Size, GetVideoDownloadedBytes(routeId),
                    GetVideoMergeOutputSize(routeId));
            }
        }

        /// <summary>
        /// On desktop the target file's own path is queried, because videos may sit on any drive.
        /// Elsewhere the shared videos folder is used.
        /// </summary>
        private string GetVolumePath(string videoFilePath)
        {
            return Platform.IsDesktop ? videoFilePath : dao.GetVideosDir();
        }

        private bool IsVideoDownloadRunning(int routeId)
        {
            var status = GetVideoDownloadStatus(routeId);
            return status is RouteVideoDownloadStatus.Running or RouteVideoDownloadStatus.Pausing
                or RouteVideoDownloadStatus.Cancelling;
        }

        public bool ContainsVideoFile(int routeId) => File.Exists(GetVideoFilePath(routeId));

        /// <summary>
        /// The record is saved only when the flag really changes.
        /// </summary>
        public void SetVideoChecked(int routeId, bool value)
        {
            var info = GetVideoInfo(routeId);
            if (info == null) return;
            if (info.Checked == value) return;
            
            info.Checked = value;
            dao.Save(info);
        }
        
        /// <summary>
        /// Valid means the file exists and its length matches the size in the record exactly. The
        /// mismatch is logged only when doLog is set.
        /// </summary>
        private bool IsValidVideoFile(int routeId, bool doLog = false)
        {
            if (!ContainsVideoFile(routeId)) return false;
            var videoInfo = GetVideoInfo(routeId);
            if (videoInfo == null)
            {
                Log.Error("Video consistency check: null {Name}", nameof(videoInfo));
                return false;
            }
            var actualFileInfo = new FileInfo(GetVideoFilePath(routeId));

            if (doLog && videoInfo.Size != actualFileInfo.Length)
            {
                Log.Error("Video consistency check: Mismatch between expected file info size and real file info size [route - {RouteId}, quality {Quality}, expected size - {VideoSize}, real size {FileSize}]",
                    videoInfo.RouteId, videoInfo.Quality, videoInfo.Size, actualFileInfo.Length);
            }
            return videoInfo.Size == actualFileInfo.Length;
        }

        /// <summary>
        /// On desktop a path the user chose is used when the record has one. Otherwise the file is
        /// video.mp4 in the route's own folder.
        /// </summary>
        public string GetVideoFilePath(int routeId)
        {
            if (Platform.IsDesktop)
            {
                var path = GetVideoInfoPath(routeId);
                if (path != null)
                {
                    return path;
                }
            }

            return GetDefaultVideoFilePath(routeId);
        }

        private string GetDefaultVideoFilePath(int routeId)
        {
            return Path.Combine(dao.GetVideoDir(routeId), "video.mp4");
        }

        private bool ContainsTempVideoFile(int routeId)
        {
            return GetVideoTmpFilePath(routeId).Length != 0;
        }

        private bool ContainsVideoMergeOutputFile(int routeId)
        {
            return File.Exists(GetVideoFilePath(routeId) + MergeExtension);
        }

        /// <summary>
        /// Paths the user chose share a folder with other routes, so the pattern is prefixed with
        /// the route id. The route's own folder can match any part file.
        /// </summary>
        private string[] GetVideoTmpFilePath(int routeId)
        {
            if (Platform.IsDesktop)
            {
                var videoPath = GetVideoInfoPath(routeId);
                if (videoPath != null)
                    return FileUtils.GetFiles(Path.GetDirectoryName(videoPath), $"{routeId}*{TempExtension}*");
            }

            return FileUtils.GetFiles(dao.GetVideoDir(routeId), "*" + TempExtension + "*");
        }

        private void DeleteVideoFile(int routeId)
        {
            var currentFile = GetVideoFilePath(routeId);
            if (currentFile != null) FileUtils.DeleteFile(currentFile);
        }

        private void DeleteVideoTempFiles(int routeId)
        {
            var tempPath = GetVideoTmpFilePath(routeId);
            if (!tempPath.IsNullOrEmpty())
            {
                foreach (var tmpFile in tempPath)
                {
                    FileUtils.DeleteFile(tmpFile);
                }
            }
            DeleteVideoMergeOutputFile(GetVideoFilePath(routeId));
        }

        private static void DeleteVideoMergeOutputFile(string videoFilePath)
        {
            FileUtils.DeleteFile(videoFilePath + MergeExtension);
        }

        private VideoDownloadData GetVideoDownloadData(int routeId)
        {
            return videoData.TryGetValue(routeId, out var data) ? data : null;
        }

        /// <summary>
        /// A successful result counts as the full expected size, a running transfer reports the
        /// downloader's live count, and anything else sums the partial files on disk.
        /// </summary>
        private long GetVideoDownloadedBytes(int routeId)
        {
            var videoInfo = GetVideoInfo(routeId);
            if (videoInfo == null) return 0;

            var data = GetVideoDownloadData(routeId);
            if (data == null) return 0;
            if (data.Result is {IsSuccess: true}) return videoInfo.Size;
            if (data.Running && data.Downloader != null) return data.Downloader.DownloadedBytes;
            return GetVideoTempFileSize(routeId);
        }

        private long GetVideoTempFileSize(int routeId)
        {
            try
            {
                return GetVideoTmpFilePath(routeId).Sum(file => new FileInfo(file).Length);
            }
            catch (Exception e)
            {
                Log.Warn(e, "Cannot count sum of temp file for route id: {RouteId}", routeId);
                return 0;
            }
        }

        private long GetVideoMergeOutputSize(int routeId)
        {
            try
            {
                var mergeOutputFile = new FileInfo(GetVideoFilePath(routeId) + MergeExtension);
                return mergeOutputFile.Exists ? mergeOutputFile.Length : 0;
            }
            catch (Exception e)
            {
                Log.Warn(e, "Cannot get size of merge output file [Route: {RouteId}]", routeId);
                return 0;
            }
        }

        /// <summary>
        /// All bytes the route takes on disk now: final file, parts and merge output. Read errors
        /// count as 0.
        /// </summary>
        private long GetVideoOccupiedBytes(int routeId)
        {
            return GetVideoFileSize(routeId) + GetVideoTempFileSize(routeId) + GetVideoMergeOutputSize(routeId);
        }

        private long GetVideoFileSize(int routeId)
        {
            try
            {
                var videoFile = new FileInfo(GetVideoFilePath(routeId));
                return videoFile.Exists ? videoFile.Length : 0;
            }
            catch (Exception e)
            {
                Log.Warn(e, "Cannot get size of video file [Route: {RouteId}]", routeId);
                return 0;
            }
        }

        /// <summary>
        /// Where a new download would go: the download folder on desktop when one is set, otherwise
        /// the default per-route path.
        /// </summary>
        private string GetVideoDownloadTargetPath(int routeId)
        {
            return GetDownloadFolderVideoPath(routeId) ?? GetDefaultVideoFilePath(routeId);
        }

        private string GetDownloadFolderVideoPath(int routeId)
        {
            if (!Platform.IsDesktop || string.IsNullOrEmpty(DownloadFolder))
            {
                return null;
            }

            return Path.Combine(DownloadFolder, $"{routeId}{VideoExtension}");
        }

        private RouteVideoInfo CreateVideoInfo(int routeId, RouteVideoData routeVideoData, int generation, string name)
        {
            var pathForVideo = GetDownloadFolderVideoPath(routeId);

            return new RouteVideoInfo
            {
                RouteId = routeId,
                Url = routeVideoData.Url,
                Name = name,
                Size = routeVideoData.SizeBytes,
                Quality = routeVideoData.Quality,
                Generation = generation,
                Fps = routeVideoData.Fps,
                OpticalFlowMaxCodedMagnitude = routeVideoData.OpticalFlowMaxCodedMagnitude,
                Path = pathForVideo
            };
        }

        /// <summary>
        /// Mutable state for one route. Downloader and CancellationTokenSource are null for entries
        /// restored by Init. Result is null while the first transfer is running.
        /// </summary>
        private class VideoDownloadData
        {
            public RouteVideoInfo Info;
            public DownloaderResult Result;
            public bool Paused;
            public bool Running;
            public IFileDownloader Downloader;
            public CancellationTokenSource CancellationTokenSource;
        }

        /// <summary>
        /// Desktop only. The new folder affects records created later, and records that already
        /// exist keep their stored Path.
        /// </summary>
        void IHandle<UserSettingsLocalChangedMessage>.Handle(UserSettingsLocalChangedMessage message)
        {
            if (!Platform.IsDesktop || message?.Data == null) return;
            if (DownloadFolder != message.Data.DownloadsFolder) DownloadFolder = message.Data.DownloadsFolder;
        }
    }
}
