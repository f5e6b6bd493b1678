/*
 * Keeps the route video on the rider being spectated. At construction, and on every followed-rider
 * change, the rider is assigned to the RouteVideo and playback seeks to that rider. With AR, the
 * seek target is moved back along the route by the camera follow distance; without AR, the rider's
 * own lap distance is used. OrchestratedUpdate does nothing, so seeking happens only when the
 * followed rider changes. The video controller's Video must already exist at construction, because
 * FollowRider writes to it right away.
 */
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.Backend.Training.OrchestratedTraining.Controllers;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Settings;
using Sydenor.UI.Training.AR;
using UnityEngine;

namespace Sydenor.UI.Training.OrchestratedTraining.Controllers
{
    public class SpectatorVideoOrchestratedController: IOrchestratedController, IOrchestratedUpdatable
    {
        private readonly TrainingScreenSettings settings;
        private readonly SpectatorOrchestratedController spectatorController;
        private readonly RouteVideoOrchestratedController videoController;
        private readonly ArOrchestratedController arController;

        public SpectatorVideoOrchestratedController(TrainingScreenSettings settings, SpectatorOrchestratedController spectatorController, RouteVideoOrchestratedController videoController, ArOrchestratedController arController = null)
        {
            this.settings = settings;
            this.spectatorController = spectatorController;
            this.videoController = videoController;
            this.arController = arController;
            
            spectatorController.FollowedRiderChanged += FollowRider; 
            // Applying the current rider right away covers a rider who was already followed before
            // this controller subscribed.
            FollowRider(spectatorController.FollowedRider);
        }
        
        public void OrchestratedUpdate()
        {
        }
        
        private void FollowRider(IRouteRider rider)
        {
            if (rider == null)
            {
                videoController.Video.Rider = null;
                return;
            }
            videoController.Video.Rider = rider;
            TrySkipToFollowedRider(rider);
        }
        
        /// <summary>
        /// When there is no player control yet, the rider is still assigned but no seek happens.
        /// </summary>
        private void TrySkipToFollowedRider(IRouteRider rider)
        {
            if (videoController.VideoPlayerControl == null) return;
            
            // With AR: compute camera's video frame by moving back along the route
            if(arController != null)
            {
                var cameraFollowDistance = TrainingARController.GetCameraFollowDistance(arController.ArController.RiderCameraDistance);
                var riderLapDistance = (float)rider.LapDistance;
                // Example: a rider at 500 m with a 10 m follow distance gives 490 m; a rider at 5
                // m is clamped to 0.
                var cameraRouteDistance = Mathf.Max(0, riderLapDistance - cameraFollowDistance);
                var cameraFrame = videoController.VideoPlayerControl.VideoSyncSource.GetVideoFrameAtDistance(cameraRouteDistance);
                videoController.Seek(cameraFrame);
            }
            // Without AR: use rider's video frame directly
            else
            {
                // A negative lap distance is clamped to 0 before it is turned into a frame.
                var riderLapDistance = Mathf.Max(0, (float)rider.LapDistance);
                var riderVideoFrame = videoController.VideoPlayerControl.VideoSyncSource.GetVideoFrameAtDistance(riderLapDistance);
                videoController.Seek(riderVideoFrame);
            }
        }

        

        public void Dispose()
        {
            spectatorController.FollowedRiderChanged -= FollowRider;
        }
    }
}
