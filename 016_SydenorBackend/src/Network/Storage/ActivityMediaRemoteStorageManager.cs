using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using Caliburn.Micro;
using Sydenor.Backend.Activity;
using Sydenor.Backend.Activity.Upload;
using Sydenor.Backend.Http.RequestManager;
using Sydenor.Backend.Network.Storage.Api;
using Sydenor.Backend.Snapshots.Model;
using PeldaRia.Logging;
using UnityEngine;
using Sydenor.Http;
using Sydenor.Http.Core;

namespace Sydenor.Backend.Network.Storage
{
    /// <summary>
    /// Uploads snapshot images to signed links and attaches them to rides. Persist requests for
    /// rides that have no server id yet are parked until an upload status message for that ride
    /// arrives.
    /// </summary>
    public class ActivityMediaRemoteStorageManager : EventAggregatorSubscriber, IRemoteStorage<SnapshotImageInfo>, IHandle<ActivityUploadStatusMessage>
    {
        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();
        private readonly IHttpRequestManager requestManager;
        private readonly IBffActivityClient bffActivityClient;
        private readonly IActivityManager activityManager;
        /// <summary>
        /// Keyed by the local activity id as a string. TryAdd keeps the first pending request for a
        /// ride and drops any later duplicate.
        /// </summary>
        private readonly ConcurrentDictionary<string, PersistMediaActivityInfo> unfinishedPersistenceRequests = new ConcurrentDictionary<string, PersistMediaActivityInfo>();

        public ActivityMediaRemoteStorageManager(
            IHttpRequestManager requestManager,
            IBffActivityClient bffActivityClient,
            IActivityManager activityManager) : base(null, true)
        {
            this.requestManager = requestManager;
            this.bffActivityClient = bffActivityClient;
            this.activityManager = activityManager;
        }

        public async Task PublishAsync(SnapshotImageInfo activityImage)
        {
            var signedUrl = await bffActivityClient.GetActivityMediaSignedUrlAsync(
                    activityImage.TrainingSessionId.ToString(),
                    activityImage.SnapshotType.ToSnapshotString())
                .ConfigureAwait(false);

            // Image encoding runs on the Unity main thread, so execution returns there before the
            // switch.
            await Awaitable.MainThreadAsync();
            var remoteMediaEntry = new RemoteStorageMediaInfo(signedUrl);

            // The signed link's extension decides the encoding, so the bytes match what the
            // storage expects. Any other extension fails before anything is uploaded.
            switch (remoteMediaEntry.Extension)
            {
                case "jpg":
                case "jpeg":
                    activityImage.EncodeToJpg();
                    break;
                case "png":
                    activityImage.EncodeToPng();
                    break;
                default:
                    throw new ArgumentException(
                        $"Unsupported media extension [{remoteMediaEntry.Extension}].");
            }

            // Execution moves back off the main thread for the network upload.
            await Awaitable.BackgroundThreadAsync();
            await new ActivityMediaBaseSignedUrlUploadOperation(
                    remoteMediaEntry.Url, activityImage)
                .SendAsync(requestManager, QueueId.ServiceRequests)
                .ConfigureAwait(false);
        }

        public async Task<List<RemoteStorageMediaInfo>> GetMediaUrls(string activitySessionId)
        {
            if (string.IsNullOrEmpty(activitySessionId))
            {
                throw new ArgumentException("ActivitySessionId must be provided.");
            }

            var urls = await bffActivityClient.GetActivityMediaUrlsAsync(activitySessionId).ConfigureAwait(false);
            return urls.Select(url => new RemoteStorageMediaInfo(url)).ToList();
        }

        public async Task PersistSelected(PersistMediaActivityInfo persistInfo)
        {
            if (persistInfo == null)
            {
                throw new ArgumentNullException(nameof(persistInfo));
            }

            var activityId = persistInfo.ActivityId;
            if (string.IsNullOrEmpty(activityId))
            {
                // With no server id, the local id must be set so the server id can be looked up.
                if (persistInfo.ActivityLocalId == default)
                {
                    throw new ArgumentException("ActivityId or ActivityLocalId must be provided.");
                }

                activityId = activityManager.GetServerId(persistInfo.ActivityLocalId);
            }
            
            // A ride that is not uploaded yet is not an error. The request is parked and replayed
            // from the upload status handler.
            if (string.IsNullOrEmpty(activityId))
            {
                Log.Info("Activity {ActivityLocalId} is not uploaded yet, persisting media later.", persistInfo.ActivityLocalId);
                unfinishedPersistenceRequests.TryAdd(persistInfo.ActivityLocalId.ToString(), persistInfo);
                return;
            }

            // The session id is checked only after the parking step, so a parked request is
            // validated when it is replayed.
            if (persistInfo.ActivitySessionId == default)
            {
                throw new ArgumentException("ActivityId and sessionId must be provided.");
            }

            // An empty media list means there is nothing to attach, so no call is made.
            if (persistInfo.MediaNames == null || !persistInfo.MediaNames.Any())
            {
                return;
            }

            await bffActivityClient.PersistActivityMediaAsync(
                    activityId,
                    persistInfo.ActivitySessionId.ToString(),
                    persistInfo.MediaNames)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// This is async void, so every exception must be caught here or it escapes to the caller's
        /// context.
        /// </summary>
        async void IHandle<ActivityUploadStatusMessage>.Handle(ActivityUploadStatusMessage message)
        {
            if (message is null)
                return;

            // Only a finished state, success or otherwise, triggers the replay. If the message
            // still carries no activity id, PersistSelected parks the request again.
            if (message.State is ActivityUploadState.Idle or ActivityUploadState.Uploading)
                return;
            
            if (unfinishedPersistenceRequests.IsEmpty)
                return;

            // TryRemove makes sure only one handler call replays a given request.
            if (!unfinishedPersistenceRequests.TryRemove(message.ActivityLocalId.ToString(), out var persistInfo))
                return;

            persistInfo.ActivityId = message.ActivityId;

            try
            {
                await PersistSelected(persistInfo);
            }
            catch (Exception ex)
            {
                Log.Warn(ex,
                    "Failed to persist media for activity {ActivityId}",
                    persistInfo.ActivityId);
            }
        }
    }

}
