/*
 * Captures screenshots during a running training and uploads them, either on user request or
 * automatically at fixed training times. SetNewSession must be called first: it stores the
 * session's training, screenshot maker and AR controller, decides once whether automatic snapshots
 * are allowed, and resets the schedule. Each TryTakeAutoSnapshot call consumes at most one
 * scheduled time, so the schedule advances only through repeated calls. Manual snapshots show a
 * toast only when the upload reports success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Sydenor.Backend.Snapshots;
using Sydenor.Backend.Snapshots.Model;
using Sydenor.Backend.User;
using Sydenor.Backend.Training;
using Sydenor.Backend.Translation;
using Sydenor.UI.Training.AR;
using Sydenor.UI.Training.Snapshots;
using UnityEngine;
using PeldaRia.Utils.Threading;
using PeldaRia.Video.SXPlayer;
using Sydenor.UI.UIToolkit.Toasts;
using AvrPlayer = PeldaRia.Video.SXPlayer.AvrPlayer;
using Sydenor.Backend.Activity.Model;

namespace Sydenor.UI.Snapshots
{
    public class TakeSnapshotsManager : ITakeSnapshotsManager
    {
        /// <summary>
        /// Training-time seconds for automatic snapshots (35 s, then 10 min 5 s, 30 min 5 s and 50
        /// min 5 s). Each session works on a ToList copy, so consuming entries leaves these
        /// defaults intact.
        /// </summary>
        private static readonly List<int> DefaultSnapshotTimestampSeconds = new List<int>{35, 605, 1805, 3005};

        /// <summary>
        /// The video counts as still loading while the player's cached packet count is below this.
        /// </summary>
        private const int MinimumPacketsInCache = 30;

        private readonly ISnapshotManager snapshotManager;
        private readonly IUserSettingsManager userSettingsManager;
        private List<int> actualSnapshotTimestampsSeconds = new List<int>();

        private ScreenshotMaker currentScreenshotMaker;
        private TrainingARController currentArController;
        private AvrPlayerApp currentSxPlayer;
        private Guid currentSessionId;
        private bool canTakeAutomaticSnapshot;
        private ITraining currentTraining;

        public TakeSnapshotsManager(ISnapshotManager snapshotManager, IUserSettingsManager userSettingsManager)
        {
            this.snapshotManager = snapshotManager ?? throw new ArgumentNullException(nameof(snapshotManager));
            this.userSettingsManager = userSettingsManager ?? throw new ArgumentNullException(nameof(userSettingsManager));
        }

        public void SetNewSession(Guid sessionId, ITraining training, ScreenshotMaker screenshotMaker, TrainingARController arController, ActivityTrainingType activityTrainingType)
        {
            // Decided once per session, so changing the setting later has no effect until the next
            // SetNewSession.
            canTakeAutomaticSnapshot = activityTrainingType != ActivityTrainingType.PowerControlWorkout && userSettingsManager.GetLocalSettings().AutomaticSnapshotsEnabled;
            currentSessionId = sessionId;
            currentTraining = training;
            currentScreenshotMaker = screenshotMaker;
            currentArController = arController;
            // Set only when the route video's player is an AvrPlayerApp; otherwise it stays null
            // and IsVideoLoading reports false.
            currentSxPlayer = arController != null && arController.RouteVideo != null ? arController.RouteVideo.VideoPlayer as AvrPlayerApp : null;
            actualSnapshotTimestampsSeconds = DefaultSnapshotTimestampSeconds.ToList();
        }

        private async Task<bool> TakeSnapshotAsync(bool autoSnapshot)
        {
            if (!IsSessionRunning())
            {
                return false;
            }

            var screenshot = currentScreenshotMaker.TakeScreenshot(currentArController);
            if (screenshot == null)
            {
                return false;
            }

            // The two factories differ only in the kind of snapshot info built; the upload's
            // result is passed straight back.
            var info = autoSnapshot ? await SnapshotImageInfo.CreateAutoSnapshotAsync(screenshot, currentSessionId) : await SnapshotImageInfo.CreateManualSnapshotAsync(screenshot, currentSessionId);
            return await snapshotManager.UploadSnapshot(info);
        }

        public async Task TakeManualSnapshotAsync()
        {
            // The toast appears only when the session is running, a screenshot was produced and
            // the upload returned true.
            if (await TakeSnapshotAsync(autoSnapshot: false)) {
                new Toast(I18n.Other.Get("snapshotCaptured")).Show();
            }
        }

        private bool ShouldTakeAutomaticSnapshot()
        {
            if (!canTakeAutomaticSnapshot)
            {
                return false;
            }

            if (!IsSessionRunning())
            {
                return false;
            }

            if (IsVideoLoading())
            {
                return false;
            }

            // Skips automatic capture while no AR models are visible.
            if (currentArController.VisibleModels == 0)
            {
                return false;
            }

            if (!snapshotManager.SnapshotTakeAvailable)
            {
                return false;
            }

            if (!actualSnapshotTimestampsSeconds.Any())
            {
                return false;
            }

            // Requires training time strictly past the next entry. Example: at Time 36 the 35 s
            // entry is removed and true is returned, and the next check compares against 605. If
            // several times have passed, one is consumed per call.
            var shouldTake = actualSnapshotTimestampsSeconds.First() < currentTraining.Time;
            if (shouldTake)
            {
                actualSnapshotTimestampsSeconds.RemoveAt(0);
            }

            return shouldTake;
        }

        private bool IsVideoLoading()
        {
            if (currentSxPlayer == null)
            {
                return false;
            }

            return currentSxPlayer.CachedPacketCount < MinimumPacketsInCache;
        }

        private bool IsSessionRunning()
        {
            if (currentArController == null)
            {
                return false;
            }

            if (currentScreenshotMaker == null)
            {
                return false;
            }

            if (currentTraining?.State != TrainingState.Running)
            {
                return false;
            }

            return true;
        }

        public void TryTakeAutoSnapshot()
        {
            if (!ShouldTakeAutomaticSnapshot())
            {
                return;
            }

            // Not awaited, so this method returns before the capture and upload finish.
            TakeSnapshotAsync(autoSnapshot: true).AsyncCall();
        }
    }
}
