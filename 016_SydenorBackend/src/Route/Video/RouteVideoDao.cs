/*
 * Stores route video metadata as JSON through the storage manager, with each route's info entry
 * inside that route's own key under a shared videos key. Load checks the stored RouteId against
 * the requested one and moves mismatching entries aside with MoveError. LoadAll walks the subkeys
 * of the videos key and runs each numeric one through Load. Delete and RemoveAll remove whole
 * per-route directory keys, so anything else stored there goes with the info.
 */
using System.Collections.Generic;
using System.IO;
using NLog;
using Sydenor.Backend.Storage;
using PeldaRia.Logging;

namespace Sydenor.Backend.Route.Video
{
    public class RouteVideoDao : BaseDao
    {
        static readonly ILogger Log = SydenorLogger.GetLogger();

        public RouteVideoDao(IStorageManager storage) : base(storage)
        {
        }

        public RouteVideoInfo Load(int routeId)
        {
            var key = GetVideoInfoKey(routeId);
            var video = storage.LoadJson<RouteVideoInfo>(key);
            if (video == null)
                return null;
            // Info whose RouteId differs from the route id in its key is logged, moved out with
            // MoveError, and then treated as missing.
            if (video.RouteId != routeId)
            {
                Log.Error("Load: wrong video RouteId: {RouteId}, key: {Key}", video.RouteId, key);
                storage.MoveError(key);
                return null;
            }
            return video;
        }

        public List<RouteVideoInfo> LoadAll()
        {
            var key = GetVideosDirKey();
            var subKeys = storage.GetSubKeys(key, false);
            var videos = new List<RouteVideoInfo>();
            foreach (var subKey in subKeys)
            {
                var routeId = 0;
                // Subkeys whose names are not integers are skipped rather than loaded.
                if (!int.TryParse(subKey, out routeId))
                    continue;
                var video = Load(routeId);
                if (video != null)
                {
                    videos.Add(video);
                }
            }

            return videos;
        }

        public void Save(RouteVideoInfo videoInfo)
        {
            var key = GetVideoInfoKey(videoInfo.RouteId);
            storage.SaveJson(key, videoInfo);
        }

        public void Delete(int routeId)
        {
            var key = GetVideoDirKey(routeId);
            storage.DeleteAll(key);
        }

        /// <summary>
        /// Deletes only routes that LoadAll returns: non-numeric subkeys and routes without
        /// readable info stay, and Load moves mismatching info away during the scan.
        /// </summary>
        public override void RemoveAll()
        {
            var allVideos = LoadAll();
            foreach (var video in allVideos)
            {
                storage.DeleteAll(GetVideoDirKey(video.RouteId));
            }
        }

        public string GetVideoDir(int routeId)
        {
            return Path.Combine(storage.Dir, GetVideoDirKey(routeId));
        }

        static string GetVideoDirKey(int routeId)
        {
            return StorageManager.CreateKey("videos", routeId);
        }
        
        public string GetVideosDir()
        {
            return Path.Combine(storage.Dir, GetVideosDirKey());
        }

        static string GetVideosDirKey()
        {
            return StorageManager.CreateKey("videos");
        }

        static string GetVideoInfoKey(int routeId)
        {
            return StorageManager.CreateKey("videos", routeId, "info");
        }
    }
}
