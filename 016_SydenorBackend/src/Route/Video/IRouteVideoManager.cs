/*
 * Manages route video downloads, keyed by route id. It handles starting, pausing, resuming and
 * cancelling downloads, tracks their status and progress, checks free space and looks up files.
 * Finished downloads are reported through DownloadCompleted. The two enums give the possible
 * results of a resume and the download states.
 */
using Sydenor.Backend.Route.Model;
using System;
using System.Collections.Generic;

namespace Sydenor.Backend.Route.Video
{
    public enum ResumeVideoDownloadResult
    {
        Resumed,
        NotResumable,
        NotEnoughSpace,
    }

    public enum RouteVideoDownloadStatus
    {
        None,
        Running,
        Pausing,
        Paused,
        Cancelling,
        Cancelled,
        Failed,
        Done,
    }

    public interface IRouteVideoManager : IDisposable
    {
        /// <summary>
        /// The event passes the route id together with the status the download finished in.
        /// </summary>
        event Action<int, RouteVideoDownloadStatus> DownloadCompleted;

        string DownloadFolder { get; set; }

        void Init();

        void RemoveAllTempFiles();

        IReadOnlyList<RouteVideoInfo> GetVideoInfos();
        RouteVideoInfo GetVideoInfo(int routeId);
        string GetVideoInfoPath(int routeId);
        bool DeleteVideo(int routeId);
        /// <summary>
        /// Returns a bool and also reports through unauthorizedAccess, so callers should check both
        /// the return value and the out flag.
        /// </summary>
        bool StartVideoDownloadAsync(int routeId, RouteVideoData routeVideoData, int generation, string name, out bool unauthorizedAccess);
        ResumeVideoDownloadResult ResumeVideoDownloadAsync(int routeId);
        void PauseVideoDownload(int routeId);
        /// <summary>
        /// Returns the ids of the routes whose downloads were paused, so they can be resumed one by
        /// one later.
        /// </summary>
        List<int> PauseAllVideoDownloads();
        void CancelVideoDownload(int routeId);
        RouteVideoDownloadStatus GetVideoDownloadStatus(int routeId);
        RouteVideoDownloadProgress GetVideoDownloadProgress(int routeId);
        /// <summary>
        /// The return type is nullable, so the free space may be unknown and come back as null.
        /// </summary>
        long? GetFreeSpaceForVideoDownload();
        bool HasFreeSpaceForVideoDownload(int routeId, long videoSize);
        bool ContainsVideoFile(int routeId);
        void SetVideoChecked(int routeId, bool value);
        string GetVideoFilePath(int routeId);
    }
}
