/*
 * Coordinates snapshot uploads to remote storage and tells the app-state provider whether a new
 * snapshot may be taken. Availability comes from three pieces of shared state: an upload in
 * flight, a one-second cooldown timer after each upload attempt, and panorama mode. Each change to
 * these re-publishes SnapshotTakeAvailable. The remaining methods pass through to remote storage
 * to publish accomplishment images, list a session's uploaded media, and persist a chosen
 * selection or a default one taken from what storage reports as selected.
 */
using System;
using System.Linq;
using System.Timers;
using Sydenor.Backend.Activity.Summary.Model;
using Sydenor.Backend.Activity.Upload;
using Sydenor.Backend.Network.SignalR.AppState;
using Sydenor.Backend.Network.Storage;
using Sydenor.Backend.Snapshots.Model;
using PeldaRia.Logging;
using NLog;
using System.Threading.Tasks;

namespace Sydenor.Backend.Snapshots
{
    public class SnapshotManager : ISnapshotManager
    {
        /// <summary>
        /// Cooldown applied after every UploadSnapshot attempt, whether it succeeds or fails. It is
        /// multiplied by 1000 because Timer takes milliseconds.
        /// </summary>
        private const int SnapshotBlockSeconds = 1;
        
        private readonly ISignalRAppStateProvider signalRAppStateProvider;
        private readonly IRemoteStorage<SnapshotImageInfo> remoteStorage;
        private bool isPublishingImage;
        /// <summary>
        /// Non-null only while a cooldown is running, and its presence alone blocks new snapshots.
        /// </summary>
        private Timer publishImageBlockTimer;
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        
        private bool isPanorama;
        public bool IsPanorama
        {
            get => isPanorama;
            set
            {
                isPanorama = value;
                // Availability is pushed on every assignment, even when the value does not change.
                signalRAppStateProvider?.SetCanTakeSnapshot(SnapshotTakeAvailable);
            }
        }
        /// <summary>
        /// For example, half a second after an upload finishes, isPublishingImage is false but the
        /// timer is still set, so this returns false.
        /// </summary>
        public bool SnapshotTakeAvailable => !isPublishingImage && publishImageBlockTimer is null && !IsPanorama;

        public SnapshotManager(IRemoteStorage<SnapshotImageInfo> remoteStorage, ISignalRAppStateProvider signalRAppStateProvider)
        {
            this.remoteStorage = remoteStorage ?? throw new ArgumentNullException(nameof(remoteStorage));
            this.signalRAppStateProvider = signalRAppStateProvider ?? throw new ArgumentNullException(nameof(signalRAppStateProvider));
        }

        /// <summary>
        /// Skips the availability check and the cooldown, and exceptions from storage reach the
        /// caller.
        /// </summary>
        public async Task UploadAccomplishmentImage(SnapshotImageInfo image)
        {
            await remoteStorage.PublishAsync(image);
        }
        
        public async Task<ActivitySummarySnapshotsViewModel> GetUploadedSnapshots(Guid trainingSessionId)
        {
            var getSnapshotsResult = await remoteStorage.GetMediaUrls(trainingSessionId.ToString());
            return new ActivitySummarySnapshotsViewModel(getSnapshotsResult);
        }

        public async Task PersistSelectedSnapshots(PersistMediaActivityInfo snapshots)
        {
            await remoteStorage.PersistSelected(snapshots);
        }

        /// <summary>
        /// Fetches the session's uploaded media and persists whatever the view model exposes as
        /// SelectedMedia, under the given server and local ids.
        /// </summary>
        public async Task PersistDefaultSelectedSnapshots(string serverId, Guid localId, Guid sessionId)
        {
            var uploadedSnapshots = await GetUploadedSnapshots(sessionId);
            var defaultPersistedSnapshots = uploadedSnapshots.SelectedMedia.ToList();
            var snapshotsInfo = new PersistMediaActivityInfo(serverId, localId, sessionId, defaultPersistedSnapshots);
            await remoteStorage.PersistSelected(snapshotsInfo);
        }
        
        public async Task<bool> UploadSnapshot(SnapshotImageInfo image)
        {
            // An image with no encoded data is refused before any state changes or cooldown
            // begins.
            if (image.Data is null || string.IsNullOrEmpty(image.TrainingSessionId.ToString()))
            {
                return false;
            }
            
            if (!SnapshotTakeAvailable)
            {
                return false;
            }

            // The flag is set before notifying, so the provider is told false for the whole
            // upload.
            isPublishingImage = true;
            var isSuccess = false;
            try
            {
                signalRAppStateProvider.SetCanTakeSnapshot(SnapshotTakeAvailable);
                await remoteStorage.PublishAsync(image);
                isSuccess = true;
            }
            catch (Exception ex)
            {
                // A publish failure is logged and reported as false instead of being thrown.
                Log.Warn(ex, "Failed to publish the snapshot!");
            }
            finally
            {
                isPublishingImage = false;
                // A new timer is assigned to the field after every attempt. Its Elapsed handler
                // runs on a thread-pool thread, where it disposes the timer, clears the field and
                // announces that snapshots are available again.
                publishImageBlockTimer = new Timer(SnapshotBlockSeconds * 1000d);
                publishImageBlockTimer.Elapsed += (_, _) =>
                {
                    publishImageBlockTimer.Stop();
                    publishImageBlockTimer.Dispose();
                    publishImageBlockTimer = null;
                    signalRAppStateProvider.SetCanTakeSnapshot(SnapshotTakeAvailable);
                };
                
                publishImageBlockTimer.Start();
            }

            return isSuccess;
        }
    }
}
