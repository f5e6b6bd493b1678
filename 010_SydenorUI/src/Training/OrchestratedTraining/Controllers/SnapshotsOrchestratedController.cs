/*
 * Ties a training session to snapshot capture and snapshot upload. Init creates a ScreenshotMaker
 * GameObject and registers it with the take-snapshots manager, together with the session id,
 * training, optional AR controller and activity type. Each orchestrated update then asks that
 * manager to try an automatic snapshot, and manual snapshots go through the same manager. After
 * the ride, UploadCollectedScreenshotsAsync waits for the main activity upload and persists the
 * selected uploaded snapshots against the returned server id. Dispose destroys the
 * ScreenshotMaker.
 */
using Sydenor.Backend.Activity.Upload;
using System.Linq;
using System.Threading.Tasks;
using Sydenor.Backend.Snapshots;
using Sydenor.Backend.Snapshots.Model;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.Backend.Training.OrchestratedTraining.Controllers;
using Sydenor.Backend.Training.Settings;
using Sydenor.UI.Snapshots;
using Sydenor.UI.Training.AR;
using Sydenor.UI.Training.Snapshots;
using UnityEngine;

namespace Sydenor.UI.Training.OrchestratedTraining.Controllers
{
    public class SnapshotsOrchestratedController : IOrchestratedController, IOrchestratedUpdatable
    {
        private readonly ISnapshotManager snapshotManager;
        private readonly ITakeSnapshotsManager takeSnapshotsManager;
        private readonly ActivityUploadOrchestratedController activityUploadController;
        private ScreenshotMaker screenshotMaker;

        public SnapshotsOrchestratedController(ISnapshotManager snapshotManager,
            ITakeSnapshotsManager takeSnapshotsManager, ActivityUploadOrchestratedController activityUploadController)
        {
            this.snapshotManager = snapshotManager;
            this.takeSnapshotsManager = takeSnapshotsManager;
            this.activityUploadController = activityUploadController;
        }

        /// <summary>
        /// Must run before TakeScreenshot or any snapshot capture, because screenshotMaker is null
        /// until then.
        /// </summary>
        public void Init(ITraining training, TrainingScreenSettings settings, TrainingARController arController = null)
        {
            var go = new GameObject(nameof(ScreenshotMaker));
            screenshotMaker = go.AddComponent<ScreenshotMaker>();
            takeSnapshotsManager.SetNewSession(settings.SessionId, training, screenshotMaker, arController,
                settings.ActivityTrainingType);
        }

        public Task TakeManualScreenshotAsync()
        {
            return takeSnapshotsManager.TakeManualSnapshotAsync();
        }

        /// <summary>
        /// Waits on the upload controller's task instead of starting an upload. It returns without
        /// persisting when there is no main activity or when the upload yields a null or empty
        /// server id.
        /// </summary>
        public async Task UploadCollectedScreenshotsAsync()
        {
            if (activityUploadController.MainActivity == null)
            {
                return;
            }

            var uploadMainActivityTask = activityUploadController.UploadMainActivityTask;
            var serverId = await uploadMainActivityTask;
            if (string.IsNullOrEmpty(serverId))
            {
                return;
            }

            var activity = activityUploadController.MainActivity;
            var snapshotsModel =
                await snapshotManager.GetUploadedSnapshots(activity.TrainingSessionId);

            // Links the server id with the activity's local id and session id, so the selected
            // media are attached to the uploaded activity.
            var info = new PersistMediaActivityInfo(serverId, activity.LocalId, activity.TrainingSessionId,
                snapshotsModel.SelectedMedia.ToList());
            await snapshotManager.PersistSelectedSnapshots(info);
        }

        public void OrchestratedUpdate()
        {
            takeSnapshotsManager.TryTakeAutoSnapshot();
        }

        public Texture2D TakeScreenshot(TrainingARController aRController)
        {
            return screenshotMaker.TakeScreenshot(aRController);
        }

        public Task UploadAccomplishmentImage(SnapshotImageInfo image)
        {
            return snapshotManager.UploadAccomplishmentImage(image);
        }

        public void Dispose()
        {
            // Before Init there is no GameObject to destroy.
            if (screenshotMaker == null)
            {
                return;
            }

            Object.Destroy(screenshotMaker.gameObject);
        }
    }
}
