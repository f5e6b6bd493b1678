/*
 * Runs route segment tracking for a route training and ties segment results to AR celebrations and
 * accomplishment snapshots. The wrapped RouteSegmentsController is updated on every orchestrated
 * tick and again whenever the main rider crosses the finish line. When a segment finishes, a
 * screenshot is taken and parked with the segment id in the static
 * LastPendingSegmentAccomplishment slot. The accomplishment callback that follows either composes
 * and uploads an image for that segment, or, if the segment was not accomplished, destroys the
 * parked screenshot. Dispose destroys any parked screenshot and empties the slot.
 */
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.OrchestratedTraining;
using PeldaRia.Logging;
using Sydenor.Backend.Route;
using Sydenor.Backend.Snapshots.Model;
using Sydenor.UI.UIToolkit;
using Sydenor.UI.UIToolkit.Composers;
using PeldaRia.Utils;
using PeldaRia.Utils.Threading;
using Sydenor.Backend.Route.RouteSegments.Model;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Training.Route.RouteSegments;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.User;
using Sydenor.UI.Training.RouteSegments;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using System;


namespace Sydenor.UI.Training.OrchestratedTraining.Controllers
{
    public class RouteSegmentsOrchestratedController : IOrchestratedController, IOrchestratedUpdatable
    {
        private readonly RouteTraining routeTraining;
        private readonly ArOrchestratedController arController;
        private readonly SnapshotsOrchestratedController snapshotsController;

        /// <summary>
        /// Assigned only in the constructor, so it stays the same instance for this object's
        /// lifetime.
        /// </summary>
        public RouteSegmentsController RouteSegmentsController { get; private set; }

        public RouteSegmentsOrchestratedController(RouteTraining routeTraining, List<RouteSegment> segments, IUserSettingsManager userSettingsManager, 
            IEventAggregator messenger, IRouteManager routeManager, ArOrchestratedController arController, SnapshotsOrchestratedController snapshotsController,
            IFeatureFlagManager featureFlagManager)
        {
            this.routeTraining = routeTraining;
            this.arController = arController;
            this.snapshotsController = snapshotsController;
            RouteSegmentsController = new RouteSegmentsController(routeTraining, segments, userSettingsManager, messenger, routeManager, featureFlagManager);

            // The celebration flag is true only when segments may be shown and the result beat the
            // best or the PR; the screenshot is attempted whatever the flag is.
            RouteSegmentsController.OnSegmentFinished += (s, segmentResult) =>
            {
                var isFirstInRide = RouteSegmentsController.CanShowRouteSegments && (segmentResult.OvercomeBest || segmentResult.OvercomePr);
                arController?.ArController?.TriggerRouteSegmentCelebration(isFirstInRide);
                TriggerRouteSegmentAccomplishmentScreenshot(s.Id);
            };

            // An accomplished segment starts composing and uploading without awaiting it;
            // otherwise the screenshot parked for that segment is released.
            RouteSegmentsController.OnSegmentAccomplishments = (segment, accomplished) =>
            {
                if (accomplished)
                {
                    // fire and forget result
                    TriggerRouteSegmentAccomplishmentSnapshot(segment)
                        .AsyncCall();
                }
                else
                {
                    ClearRouteSegmentAccomplishmentScreenshot(segment.Segment.Id);
                }
            };

            // Removed again in Dispose.
            routeTraining.MainRider.FinishLineCrossed += OnFinishLineCrossed;
        }

        /// <summary>
        /// Forces an extra segment update at the finish line, outside the regular tick.
        /// </summary>
        private void OnFinishLineCrossed(IRouteRider rider)
        {
            RouteSegmentsController.UpdateSafe();
        }

        public void UpdateSegmentsEfforts(List<RouteSegment> segments)
        {
            RouteSegmentsController.UpdateSegmentsEfforts(segments);
        }

        public void OrchestratedUpdate()
        {
            RouteSegmentsController.UpdateSafe();
        }

        /// <summary>
        /// Does nothing when the id is empty, no AR controller exists or a panorama is selected; a
        /// null screenshot also leaves the slot holding whatever was parked before.
        /// </summary>
        private void TriggerRouteSegmentAccomplishmentScreenshot(string segmentId)
        {
            if (string.IsNullOrEmpty(segmentId))
                return;
            
            if(arController?.ArController == null || arController.ArController.SelectedPanorama != null)
                return;

            var snapshot = snapshotsController.TakeScreenshot(arController.ArController);
            if (snapshot == null)
            {
                return;
            }
            
            // Serve the RRS accomplishment snapshot screenshot
            RouteSegmentAccomplishmentComposer.LastPendingSegmentAccomplishment = (snapshot, segmentId);
        }

        /// <summary>
        /// Continues only when the parked slot belongs to this result's segment. A null composed
        /// image stops the chain, and the image info is tied to the current TrainingSessionId
        /// before an upload that is not awaited.
        /// </summary>
        private async Task TriggerRouteSegmentAccomplishmentSnapshot(RouteSegmentResult segmentResult)
        {
            if (segmentResult == null)
                return;
            
            // Screenshot not found, the screen time might was too short and no screenshot was generated
            if (RouteSegmentAccomplishmentComposer.LastPendingSegmentAccomplishment.Item2 != segmentResult.Segment.Id)
            {
                Log.Warn("No screenshot taken to compose RRS accomplishment snapshot");
                return;
            }

            var composer = UitkScreensManager.Instance.InstantiateComposer<RouteSegmentAccomplishmentComposer>();
            var composedImage = await composer.CreateImage(segmentResult);
            if (composedImage == null)
                return;

            var imageInfo = await SnapshotImageInfo.CreateRouteSegmentAccomplishmentImageAsync(composedImage, routeTraining.TrainingSessionId);
            snapshotsController.UploadAccomplishmentImage(imageInfo)
                .AsyncCall();
        }

        /// <summary>
        /// The screenshot is destroyed only when the parked id matches; a screenshot parked for a
        /// different segment is left in place.
        /// </summary>
        private void ClearRouteSegmentAccomplishmentScreenshot(string segmentId)
        {
            var (screenshot, unfinishedSegmentId) = RouteSegmentAccomplishmentComposer.LastPendingSegmentAccomplishment;
            if (unfinishedSegmentId == segmentId)
            {
                RouteSegmentAccomplishmentComposer.LastPendingSegmentAccomplishment = (null, null);
                // destroy screenshot object, it wont be used again
                UnityEngine.Object.Destroy(screenshot);
            }
        }

        /// <summary>
        /// Destroys the parked screenshot, tears down the segments controller and unhooks the
        /// finish line handler, then empties the static slot so the next session starts with
        /// nothing parked.
        /// </summary>
        public void Dispose()
        {
            // clear resources
            var (screenshot, _) = RouteSegmentAccomplishmentComposer.LastPendingSegmentAccomplishment;
            if (screenshot != null)
            {
                UnityEngine.Object.Destroy(screenshot);
            }

            RouteSegmentsController.OnDestroy();
            routeTraining.MainRider.FinishLineCrossed -= OnFinishLineCrossed;
            RouteSegmentAccomplishmentComposer.LastPendingSegmentAccomplishment = (null, null);
        }

        /// <summary>
        /// Used for the warning logged when no matching screenshot exists.
        /// </summary>
        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();
    }
}
