/*
 * Snapshot taking for a training session. SetNewSession passes in the session id, training,
 * screenshot maker, AR controller and activity type; TakeManualSnapshotAsync can be awaited, while
 * TryTakeAutoSnapshot returns nothing.
 */
using System;
using System.Threading.Tasks;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Training;
using Sydenor.UI.Training.AR;
using Sydenor.UI.Training.Snapshots;

namespace Sydenor.UI.Snapshots
{
    public interface ITakeSnapshotsManager
    {
        void SetNewSession(Guid sessionId, ITraining training, ScreenshotMaker screenshotMaker, TrainingARController arController, ActivityTrainingType activityTrainingType);
        Task TakeManualSnapshotAsync();
        void TryTakeAutoSnapshot();
    }
}
