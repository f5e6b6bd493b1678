/*
 * One lap for upload, giving elapsed time, moving time and distance both cumulatively from the
 * activity start and for the lap itself.
 */
using System;

namespace Sydenor.Backend.Activity.Model.Upload
{
    [Serializable]
    public class ActivityLapUploadData
    {
        public string Name { get; set; }
        public double ElapsedTimeSecondsFromStart { get; set; }
        public double MovingTimeSecondsFromStart { get; set; }
        public double DistanceMetersFromStart { get; set; }
        public double ElapsedTimeSeconds { get; set; }
        public double MovingTimeSeconds { get; set; }
        public double DistanceMeters { get; set; }
    }
}
