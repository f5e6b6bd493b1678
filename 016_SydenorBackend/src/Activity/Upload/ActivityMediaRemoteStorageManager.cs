/*
 * Uploads activity snapshot images to remote storage, lists an activity's stored media and asks
 * the backend to persist chosen media. Publishing fetches a signed URL for the session and
 * snapshot type, encodes the image on the main thread in the format named by the URL's extension,
 * then sends it from a background thread. Persisting needs the server activity id. If only a local
 * id is known and no server id exists yet, the request is held in a concurrent dictionary keyed by
 * local id. The upload status handler, subscribed through the event aggregator, later removes the
 * held request, fills in the server id and retries it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.Activity.Api;
using Sydenor.Backend.Common;
using Sydenor.Backend.Network.Storage;
using Sydenor.Backend.Network.Storage.Model;
using Sydenor.Backend.Snapshots.Model;
using Sydenor.Http;
using Sydenor.Http.Core;
using PeldaRia.Logging;
using PeldaRia.Utils;
using UnityEngine;

namespace Sydenor.Backend.Activity.Upload
{
    public class ActivityMediaRemoteStorageManager : EventAggregatorSubscriber, IRemoteStorage<SnapshotImageInfo>,
        IHandle<ActivityUploadStatusMessage>
    {
        private readonly IHttpRequestManager requestManager;
        private readonly IBffActivityClient bffActivityClient;
        private readonly IActivityServerIdRegistry activityServerIdRegistry;
        /// <summary>
        /// Keyed by the local activity id as a string. If a request for the same id is already
        /// held, TryAdd drops the new one.
        /// </summary>
        private readonly ConcurrentDictionary<string, PersistMediaActivityInfo> unfinishedPersistenceRequests = new();

        public ActivityMediaRemoteStorageManager(IHttpRequestManager requestManager,
            IBffActivityClient bffActivityClient,
            IActivityServerIdRegistry activityServerIdRegistry) : base(null, true)
        {
            this.requestManager = requestManager ?? throw new ArgumentNullException(nameof(requestManager));
            this.bffActivityClient = bffActivityClient ?? throw new ArgumentNullException(nameof(bffActivityClient));
            this.activityServerIdRegistry = activityServerIdRegistry ??
                                            throw new ArgumentNullException(nameof(activityServerIdRegistry));
        }

        public async Task PublishAsync(SnapshotImageInfo activityImage)
        {
            var signedUrl = await bffActivityClient
                .GetActivityMediaSignedUrlAsync(activityImage.TrainingSessionId.ToString(),
                    activityImage.SnapshotType.ToSnapshotString()).ConfigureAwait(false);

            // Image encoding runs on the Unity main thread; the later await moves the upload back
            // to a background thread.
            await Awaitable.MainThreadAsync();
            var remoteMediaEntry = new RemoteStorageMediaInfo(signedUrl);
            // The signed URL's extension decides the encoding. Any extension other than jpg, jpeg
            // or png throws before anything is uploaded.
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
                    throw new ArgumentException($"Unsupported media extension [{remoteMediaEntry.Extension}].");
            }

            await Awaitable.BackgroundThreadAsync();
            await new ActivityMediaBaseSignedUrlUploadOperation(remoteMediaEntry.Url, activityImage)
                .SendAsync(requestManager, QueueId.ServiceRequests).ConfigureAwait(false);
        }

        private static readonly ILogger Log = SydenorLogger.GetLogger();

        public async Task<List<RemoteStorageMediaInfo>> GetMediaUrls(string activitySessionId)
        {
            if (string.IsNullOrEmpty(activitySessionId))
            {
                throw new ArgumentException("ActivitySessionId must be provided.");
            }

            // Each URL returned by the backend becomes one media info entry, in the order given.
            return (await bffActivityClient.GetActivityMediaUrlsAsync(activitySessionId)
                    .ConfigureAwait(false))
                .Select(url => new RemoteStorageMediaInfo(url))
                .ToList();
        }
        
        public async Task PersistSelected(PersistMediaActivityInfo persistInfo)
        {
            if (persistInfo == null)
            {
                throw new ArgumentNullException(nameof(persistInfo));
            }

            var activityId = persistInfo.ActivityId;
            // A given server id is used as is. The local id is used only to look one up in the
            // registry when no server id was given.
            if (string.IsNullOrEmpty(activityId))
            {
                var localId = persistInfo.ActivityLocalId;
                if (localId == default)
                {
                    throw new ArgumentException("ActivityId or ActivityLocalId must be provided.");
                }

                activityId = activityServerIdRegistry.GetServerId(persistInfo.ActivityLocalId);
            }

            // With still no server id, the activity has not been uploaded yet, so the request
            // waits for an upload status message instead of failing.
            if (string.IsNullOrEmpty(activityId))
            {
                Log.Info("Activity {ActivityLocalId} is not uploaded yet, persisting media later.",
                    persistInfo.ActivityLocalId);
                unfinishedPersistenceRequests.TryAdd(persistInfo.ActivityLocalId.ToString(), persistInfo);
                return;
            }

            // Checked only once a server id is known, so a held request with no session id fails
            // later, inside the handler, where the error is logged.
            if (persistInfo.ActivitySessionId == default)
            {
                throw new ArgumentException("ActivityId and sessionId must be provided.");
            }

            // A null or empty list of names does nothing.
            if (persistInfo.MediaNames == null || !persistInfo.MediaNames.Any())
            {
                return;
            }

            await bffActivityClient.PersistActivityMediaAsync(activityId,
                persistInfo.ActivitySessionId.ToString(), persistInfo.MediaNames).ConfigureAwait(false);
        }

        /// <summary>
        /// This is async void, so nothing awaits it; the try block below keeps a persisting failure
        /// from escaping as an unobserved exception.
        /// </summary>
        async void IHandle<ActivityUploadStatusMessage>.Handle(ActivityUploadStatusMessage message)
        {
            if (message == null)
            {
                return;
            }

            // Only states other than None and Uploading release a held request.
            if (message.State is ActivityUploadState.None or ActivityUploadState.Uploading)
            {
                return;
            }

            if (unfinishedPersistenceRequests.IsEmpty)
            {
                return;
            }

            // TryRemove takes the request out before retrying it. If the message has no server id,
            // PersistSelected looks one up again and may hold the request once more.
            if (!unfinishedPersistenceRequests.TryRemove(message.ActivityLocalId.ToString(), out var persistInfo))
            {
                return;
            }

            persistInfo.ActivityId = message.ActivityId;

            try
            {
                await PersistSelected(persistInfo);
            }
            catch (Exception e)
            {
                Log.Warn(e, "Failed to persist media for activity {ActivityId}", persistInfo.ActivityId);
            }
        }
    }
}
