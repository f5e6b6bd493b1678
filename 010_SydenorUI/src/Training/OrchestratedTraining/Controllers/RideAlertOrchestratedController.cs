/*
 * Turns career messages from the event aggregator into ride alerts and, for level-ups, into an
 * uploaded snapshot. It subscribes in the constructor and unsubscribes in Dispose. A level change
 * raises RideAlertRequested with the new level's view model. It also runs a background pipeline:
 * it takes a screenshot through the snapshots controller, composes a level-up image, wraps it with
 * the training session id and uploads it. A completed achievement raises an alert only.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using PeldaRia.Logging;
using PeldaRia.Utils.Threading;
using Sydenor.Backend.Achievement;
using Sydenor.Backend.Career;
using Sydenor.Backend.Career.Session;
using Sydenor.Backend.Snapshots.Model;
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.UI.UIToolkit.Composers;
using Sydenor.UI.UIToolkit.Training.RideAlert;
using UnityEngine;
using PeldaRia.AR;
using PeldaRia.Utils;
using Sydenor.UI.UIToolkit;

namespace Sydenor.UI.Training.OrchestratedTraining.Controllers
{
    public class RideAlertOrchestratedController : IOrchestratedController, IDisposable,
        IHandle<CareerLevelChangedMessage>,
        IHandle<CareerAchievementCompletedMessage>
    {
        /// <summary>
        /// Handlers receive data built by RideAlertData.LevelReached or
        /// RideAlertData.AchievementComplete; Dispose clears the list.
        /// </summary>
        public event Action<RideAlertData> RideAlertRequested;
        
        private readonly Guid trainingSessionId;
        /// <summary>
        /// Optional; when absent, level-ups still raise alerts but no snapshot is taken.
        /// </summary>
        private readonly ArOrchestratedController arController;
        private readonly SnapshotsOrchestratedController snapshotsController;
        
        private readonly CareerManager careerManager;
        private readonly IEventAggregator messenger;

        public RideAlertOrchestratedController(
            CareerManager careerManager,
            IEventAggregator messenger,
            Guid trainingSessionId,
            ArOrchestratedController arController = null,
            SnapshotsOrchestratedController snapshotsController = null)
        {
            this.trainingSessionId = trainingSessionId;
            this.arController = arController;
            this.snapshotsController = snapshotsController;
            this.careerManager = careerManager;
            this.messenger = messenger;

            // Messages can arrive as soon as the constructor returns, so Dispose must be called to
            // stop handling them.
            this.messenger.Subscribe(this);
        }

        private void TriggerLevelUpNotification(CareerLevelChange levelChangedInfo)
        {
            if (levelChangedInfo == null)
            {
                return;
            }

            // The view model is looked up before the index is checked, so the lookup also runs for
            // an index of -1.
            var index = levelChangedInfo.NewLevelIndex;
            var viewModel = careerManager.GetLeveViewModelByIndex(index);
            // An index of -1 or a missing view model ends quietly without raising an alert.
            if (index == -1 || viewModel == null)
            {
                return;
            }

            RideAlertRequested.SafeInvoke(handler => { handler(RideAlertData.LevelReached(viewModel)); });
        }

        private void TriggerAchievementCompletedNotification(CareerAchievementData achievement)
        {
            if (achievement == null)
            {
                return;
            }

            RideAlertRequested.SafeInvoke(handler => { handler(RideAlertData.AchievementComplete(achievement)); });
        }

        /// <summary>
        /// Each step of the snapshot pipeline stops silently on a null result: no change info, no
        /// AR controller, no screenshot, or no composed image.
        /// </summary>
        private async Task TriggerLevelUpSnapshot(CareerLevelChange levelChangedInfo)
        {
            if (levelChangedInfo == null)
            {
                return;
            }

            if (arController == null)
            {
                return;
            }

            Texture2D originalImage = snapshotsController.TakeScreenshot(arController.ArController);
            if (originalImage == null)
            {
                return;
            }

            // The level view model is looked up again here, separately from the notification path,
            // and is combined with the screenshot by the composer.
            var levelUpTexture2D = await UitkScreensManager.Instance.InstantiateComposer<LevelUpComposer>()
                .CreateImage(originalImage, careerManager.GetLeveViewModelByIndex(levelChangedInfo.NewLevelIndex));

            if (levelUpTexture2D == null)
            {
                return;
            }

            SnapshotImageInfo result = await SnapshotImageInfo.CreateLevelUpImageAsync(levelUpTexture2D, trainingSessionId);

            // The upload is not awaited, so this method completes once the image info is created.
            snapshotsController.UploadAccomplishmentImage(result).AsyncCall();
        }
        
        void IHandle<CareerLevelChangedMessage>.Handle(CareerLevelChangedMessage message)
        {
            TriggerLevelUpNotification(message.LevelChangeInfo);
            // The alert is raised synchronously first; the snapshot runs in the background, so the
            // handler returns without waiting for capture or upload.
            TriggerLevelUpSnapshot(message.LevelChangeInfo).AsyncCall();
        }

        void IHandle<CareerAchievementCompletedMessage>.Handle(CareerAchievementCompletedMessage message)
        {
            // The null-conditional lets a null message reach the achievement null check and be
            // ignored.
            TriggerAchievementCompletedNotification(message?.Achievement);
        }

        public void Dispose()
        {
            messenger.Unsubscribe(this);
            // Dropping the subscribers keeps disposed listeners from receiving alerts.
            RideAlertRequested = null;
        }
    }
}
