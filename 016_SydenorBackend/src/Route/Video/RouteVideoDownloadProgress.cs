/*
 * Holds the downloaded and total byte counts of a video download, exposes their ratio, and
 * compares instances by those two counts.
 */
using System;

namespace Sydenor.Backend.Route.Video
{
    public class RouteVideoDownloadProgress : IEquatable<RouteVideoDownloadProgress>
    {
        public long DownloadedBytes;
        public long TotalBytes;

        /// <summary>
        /// Fraction downloaded, 0 while TotalBytes is zero or negative; example: 50 of 200 bytes
        /// gives 0.25.
        /// </summary>
        public double Value
        {
            get
            {
                if (TotalBytes <= 0)
                    return 0;

                return DownloadedBytes / (double)TotalBytes;
            }
        }

        /// <summary>
        /// Builds a new instance on every access, so compare it with == or Equals, not by
        /// reference.
        /// </summary>
        public static RouteVideoDownloadProgress None =>
            new RouteVideoDownloadProgress {DownloadedBytes = 0, TotalBytes = 0};

        public override bool Equals(object other) {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            // The exact-type check keeps a subclass instance from equalling a base instance.
            return GetType() == other.GetType() && Equals((RouteVideoDownloadProgress) other);
        }

        public bool Equals(RouteVideoDownloadProgress other) {
            if (other is null) return false;
            if (ReferenceEquals(this, other)) return true;
            return TotalBytes == other.TotalBytes && DownloadedBytes == other.DownloadedBytes;
        }

        public override int GetHashCode() {
            return HashCode.Combine(DownloadedBytes, TotalBytes);
        }

        /// <summary>
        /// Two nulls are equal; a null and a non-null are not.
        /// </summary>
        public static bool operator ==(RouteVideoDownloadProgress lhs, RouteVideoDownloadProgress rhs) {
            if (lhs is null)
                return rhs is null;
            return lhs.Equals(rhs);
        }

        public static bool operator !=(RouteVideoDownloadProgress lhs, RouteVideoDownloadProgress rhs) {
            return !(lhs == rhs);
        }
    }
}
