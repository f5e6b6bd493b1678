/*
 * Computes which video frame the player should show for the rider's current distance, so that the
 * camera sits a follow distance behind the rider. Distances come from RiderDistance and the
 * frame/distance mapping comes from VideoSyncSource. When an AR Route is set and visible, the
 * route's own distance/frame mapping is also used. UpdateVideoPlaybackSpeed writes TargetFrame on
 * the player and publishes correction values and the model distance offset. SetMultiLap enables
 * wrapping across laps.
 */
namespace Sydenor.UI.Sys.Video
{
    using Backend.Logging;
    using global::PeldaRia.GeoMaths;
    using NLog;
    using global::PeldaRia.AR;
    using global::PeldaRia.Maths;
    using global::PeldaRia.Video;
    using UnityEngine;

    public class VideoPlayerControl
    {
        static readonly NLog.ILogger Log = global::PeldaRia.Logging.SydenorLogger.GetLogger();

        public bool AllowUpdate { get; set; } = true;

        public IDistanceSource RiderDistance { get; set; }

        public IVideoPlayer VideoPlayer { get; private set; }

        public ISpeedSource RiderSpeed { get; set; }

        public IVideoSync VideoSyncSource { get; set; }

        public ARRoute Route { get; set; }

        public int VideoFrameOffset { get; set; }

        public float CameraFollowDistance { get; set; }

        public float CameraDistanceError { get; private set; }

        public float FrameIndexDistanceCorrection { get; private set; }

        public float ModelRouteDistanceOffset { get; private set; }

        int lapCount = 1;

        public bool IsMultilap => lapCount > 1;

        double lapLength;

        public void SetVideoPlayer(IVideoPlayer player)
        {
            VideoPlayer = player;
        }

        public void SetMultiLap(int lapCount, double lapLength)
        {
            this.lapCount = lapCount;
            this.lapLength = lapLength;
        }

        /// <summary>
        /// VideoSyncSource, RiderDistance and VideoPlayer must all be set, and RouteVideo.Update
        /// checks them before calling. Within the first 200 of route distance, the follow distance
        /// and the start-of-video corrections are blended toward their full values by route
        /// distance.
        /// </summary>
        public void UpdateVideoPlaybackSpeed()
        {
            if (!AllowUpdate)
            {
                return;
            }

            float currentFrame = VideoSyncSource.GetVideoFrameAtDistance(RiderDistance.LapDistance);

            float cameraFollow = CameraFollowDistance;

            // Near the start, the follow distance is interpolated from 6 at route distance 0 to
            // CameraFollowDistance at 200.
            if (RiderDistance.RouteDistance < 200)
            {
                cameraFollow = VTMath.Lerp(0, 6, 200, CameraFollowDistance, RiderDistance.RouteDistance);
            }

            float videoDistance = RiderDistance.LapDistance - cameraFollow;

            // After the first lap, a negative camera distance wraps into the previous lap. For
            // example, lap length 5000, lap distance 3 and follow 10 give 4993.
            if (IsMultilap && RiderDistance.RouteDistance > RiderDistance.LapDistance && videoDistance < 0)
            {
                videoDistance += (float)lapLength;
            }

            float routeDelta = 0;

            // If the camera position at the route start maps to a frame before frame 0, that
            // deficit is blended out by distance 200 and applied as a distance shift.
            if (RiderDistance.RouteDistance < 200)
            {
                float delta = VideoSyncSource.GetVideoFrameAtDistanceUnclamped(-cameraFollow);
                if (delta < 0)
                {
                    float adjust = VTMath.Lerp(0, delta, 200, 0, RiderDistance.RouteDistance);
                    routeDelta = VideoSyncSource.GetDistanceForVideoFrameUnclamped(adjust);
                    videoDistance -= routeDelta;
                }
            }

            var targetFrame = VideoSyncSource.GetVideoFrameAtDistanceUnclamped(videoDistance);

            targetFrame += VideoFrameOffset;

            // With a visible AR route, the camera distance is recomputed in route units. Here
            // delta scales the follow distance by the route span divided by the video's distance
            // span.
            if (Route != null && Route.GetVisibility(targetFrame) > 10)
            {
                float baseFrame = VideoSyncSource.GetVideoFrameAtDistance(0);
                float startPosition = (float)Route.GetDistanceForFrame(baseFrame);
                float endFrame = VideoSyncSource.LastVideoFrame;
                float delta = (((float)Route.GetDistanceForFrame(endFrame) - startPosition) / VideoSyncSource.LastDistance);

                float actualFix = (cameraFollow * delta);

                float routeDistance = (float)Route.GetDistanceForFrame(currentFrame) - actualFix;
                float routeDelta2 = 0;

                if (RiderDistance.RouteDistance < 200)
                {
                    float baseFrame2 = VideoSyncSource.GetVideoFrameAtDistance(0);
                    float startPosition2 = (float)Route.GetDistanceForFrame(baseFrame2) - actualFix;

                    if (startPosition2 < 0)
                    {
                        routeDelta2 = VTMath.Lerp(0, startPosition2, 200, 0, RiderDistance.RouteDistance);
                        routeDistance -= routeDelta2;
                    }
                }

                var routeFrame = (float)Route.GetFrameAtDistance(routeDistance) + VideoFrameOffset;

                // Before 200, the sync-based and route-based frames are blended; after that, the
                // route frame replaces the sync-based one outright.
                if (RiderDistance.RouteDistance < 200)
                {
                    targetFrame = VTMath.Lerp(0, targetFrame, 200, routeFrame, RiderDistance.RouteDistance);
                    routeDelta = VTMath.Lerp(0, routeDelta, 200, routeDelta2, RiderDistance.RouteDistance);
                }
                else
                {
                    targetFrame = routeFrame;
                    routeDelta = routeDelta2;
                }
            }

            ModelRouteDistanceOffset = -routeDelta;

            // Better to keep it positive, remote players will lag by CameraFollowDistance
            targetFrame = Mathf.Max(0, targetFrame);

            VideoPlayer.TargetFrame = targetFrame;


            float expectedCameraAtFollow = VideoSyncSource.GetDistanceForVideoFrame(VideoPlayer.CurrentFrame - VideoFrameOffset);
            float targetDifference = targetFrame - VideoPlayer.CurrentFrame;
            // The correction fades with the gap: it is full at 0 frames and zero at 100 or more
            // frames. A 20-frame gap yields a correction of 16 frames.
            float correctionStrength = VTMath.Lerp(0f, 1f, 100f, 0f, Mathf.Abs(targetDifference));
            correctionStrength = Mathf.Clamp01(correctionStrength);
            targetDifference *= correctionStrength;
            
            FrameIndexDistanceCorrection = targetDifference;
            // CameraDistanceError compares the wanted camera distance with the distance of the
            // frame the player is actually showing.
            CameraDistanceError = videoDistance - expectedCameraAtFollow;
        }
    }
}
