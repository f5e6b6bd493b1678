/*
 * Tracks the uploaded activity images and which of them are selected, by name. The constructor
 * picks a default selection, and SelectOnly later replaces it as a whole. An image counts as a
 * snapshot type when its name contains that type's snapshot string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Network.Storage.Model;
using Sydenor.Backend.Snapshots.Model;
using ActConstants = Sydenor.Backend.Activity.ActivityConstants;

namespace Sydenor.Backend.Activity.Summary.Model
{
    public class ActivitySummarySnapshotsViewModel
    {
        private const int DefaultAutoSnapshotsSelectionCount = 3;
        
        public List<RemoteStorageMediaInfo> UploadedImages { get; }
        public HashSet<string> SelectedMedia { get; private set; }
        public bool HasSelected => SelectedMedia.Count > 0;

        public ActivitySummarySnapshotsViewModel(List<RemoteStorageMediaInfo> snapshots)
        {
            UploadedImages = snapshots;
            SelectedMedia = new HashSet<string>();
            SelectDefaults();
        }

        public void SelectOnly(IEnumerable<string> images)
        {
            // Replaces the whole selection rather than adding to it; the set also drops duplicate
            // names.
            SelectedMedia = new HashSet<string>(images);
        }

        public List<RemoteStorageMediaInfo> GetByName(params string[] names)
        {
            return UploadedImages.Where(x => names.Contains(x.Name)).ToList();
        }

        /// <summary>
        /// Try to get snapshots image by snapshot type. It may return an empty list if not found;
        /// </summary>
        public List<RemoteStorageMediaInfo> TryGetByType(params SnapshotImageType[] type)
        {
            // Results keep the order of UploadedImages, not the order of the requested types, and
            // an image that matches several types is listed once.
            return UploadedImages.Where(x => type.Any(t => x.Name.Contains(t.ToSnapshotString()))).ToList();
        }
        
        /// <summary>
        /// User-friendly snapshots selection
        /// </summary>
        private void SelectDefaults()
        {
            // With no manual snapshots, every event image is selected, plus the first three auto
            // snapshots, with no overall cap.
            if (TryGetByType(SnapshotImageType.Snapshot).Count == 0)
            {
                var preferredEvents = TryGetByType(SnapshotImageType.RouteSegmentAccomplishment, SnapshotImageType.LevelUp, SnapshotImageType.PersonalRecord);
                var autoSnapshots = TryGetByType(SnapshotImageType.AutoSnapshot);
                var combined = preferredEvents.Concat(autoSnapshots.Take(DefaultAutoSnapshotsSelectionCount));
                SelectOnly(combined.Select(x => x.Name));
            }
            else
            {
                var preferredSnapshots = TryGetByType(
                    SnapshotImageType.Snapshot,
                    SnapshotImageType.RouteSegmentAccomplishment, 
                    SnapshotImageType.LevelUp, 
                    SnapshotImageType.PersonalRecord);
                // Otherwise, manual and event images share one cap; because the order follows the
                // upload list, the earliest images win whatever their type.
                SelectOnly(preferredSnapshots.Select(x => x.Name).Take(ActConstants.MaxSnapshotsSelectionCount));
            }
        }
    }
}
