/*
 * Handles snapshot images. It uploads snapshots and accomplishment images, lists the snapshots
 * uploaded for a training session, and persists selected or default snapshots. IsPanorama can be
 * set but not read.
 */
using Sydenor.Backend.Activity.Summary.Model;
using Sydenor.Backend.Activity.Upload;
using Sydenor.Backend.Snapshots.Model;
using System;
using System.Threading.Tasks;

namespace Sydenor.Backend.Snapshots
{
    public interface ISnapshotManager
    {
        bool IsPanorama { set; }

        bool SnapshotTakeAvailable { get; }

        Task UploadAccomplishmentImage(SnapshotImageInfo image);
        Task<ActivitySummarySnapshotsViewModel> GetUploadedSnapshots(Guid trainingSessionId);
        Task PersistSelectedSnapshots(PersistMediaActivityInfo snapshots);
        Task PersistDefaultSelectedSnapshots(string serverId, Guid localId, Guid sessionId);
        Task<bool> UploadSnapshot(SnapshotImageInfo image);
    }
}
