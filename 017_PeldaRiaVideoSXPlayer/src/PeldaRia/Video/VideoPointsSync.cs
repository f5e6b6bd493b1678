using System;
using System.Collections.Generic;
using System.Linq;

namespace PeldaRia.Video
{
    /// <summary>
    /// Video sync from the route's video points: between two points distance and video time run
    /// linearly; a frame is the video time times the frame rate.
    /// </summary>
    public class VideoPointsSync : IVideoSync
    {
        private readonly float frameRate;
        private readonly float[] distances;
        private readonly float[] frames;

        /// <summary>
        /// The points are read here, in route order; at least one is needed.
        /// </summary>
        public VideoPointsSync(IEnumerable<VideoPoint> points, float frameRate = 29.97f)
        {
            var pointArray = points.ToArray();
            if (pointArray.Length == 0)
            {
                throw new ArgumentException("No video points", nameof(points));
            }

            this.frameRate = frameRate;
            distances = pointArray.Select(p => p.Distance).ToArray();
            frames = pointArray.Select(p => p.Time * frameRate).ToArray();
        }

        public int LastVideoFrame => (int)frames[frames.Length - 1];

        public float LastDistance => distances[distances.Length - 1];

        public float GetVideoFrameAtDistance(float distance) => Interpolate(distances, frames, distance, true);

        public float GetVideoFrameAtDistanceUnclamped(float distance) => Interpolate(distances, frames, distance, false);

        public float GetDistanceForVideoFrame(float frame) => Interpolate(frames, distances, frame, true);

        public float GetDistanceForVideoFrameUnclamped(float frame) => Interpolate(frames, distances, frame, false);

        public float GetVideoSpeedAtDistance(float distance)
        {
            if (distances.Length < 2)
            {
                return 0;
            }

            var i = SegmentIndex(distances, distance);
            var seconds = (frames[i + 1] - frames[i]) / frameRate;
            return seconds > 0 ? (distances[i + 1] - distances[i]) / seconds : 0;
        }

        /// <summary>
        /// The first index of the pair of points around x (the first or last pair outside them).
        /// </summary>
        private static int SegmentIndex(float[] xs, float x)
        {
            var i = Array.BinarySearch(xs, x);
            if (i < 0)
            {
                i = ~i - 1;
            }

            return Math.Max(0, Math.Min(i, xs.Length - 2));
        }

        private static float Interpolate(float[] xs, float[] ys, float x, bool clamp)
        {
            if (xs.Length == 1)
            {
                return ys[0];
            }

            if (clamp)
            {
                x = Math.Max(xs[0], Math.Min(x, xs[xs.Length - 1]));
            }

            var i = SegmentIndex(xs, x);
            var span = xs[i + 1] - xs[i];
            if (span <= 0)
            {
                return ys[i];
            }

            return ys[i] + (ys[i + 1] - ys[i]) * (x - xs[i]) / span;
        }
    }
}
