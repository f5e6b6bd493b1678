using System;

namespace Sydenor.Backend.Updater
{
    /// <summary>
    /// Compares dot-separated version strings segment by segment.
    /// </summary>
    public class VersionComparer : IComparable<VersionComparer>, IEquatable<VersionComparer>
    {
        private VersionComparer(string version)
        {
            // A null version throws, so Compare with a null argument throws rather than treating
            // it as empty.
            Version = version ?? throw new ArgumentNullException(nameof(version), "Version can not be null");
        }

        private string Version { get; }

        /// <summary>
        /// Compare to version strings in x.x.x... format
        /// </summary>
        /// <returns>
        /// 0 when versions are equal, 1 whed version 1 is greater then version 2, -1 when version 1 is smaller than version 2
        /// </returns>
        /// <remarks>
        /// If the common segments are equal but forceAllParts = false and the versions have different lengths, the
        /// result of comparing is 0.
        /// </remarks>
        public static int Compare(string? version1, string? version2, bool forceAllParts = true)
        {
            return new VersionComparer(version1).CompareTo(new VersionComparer(version2), forceAllParts);
        }
        
        private static string NullToEmpty(string? s)
        {
            return string.IsNullOrEmpty(s) ? "" : s!;
        }

        public int CompareTo(VersionComparer? other) { return CompareTo(other, true); }
        
        private int CompareTo(VersionComparer? other, bool forceAllParts)
        {
            if(other is null)
            {
                throw new ArgumentNullException($"{nameof(other)}", "Other version can not be null");
            }

            // Identical strings return 0 without splitting.
            if(Equals(other))
            {
                return 0;
            }

            // An empty string splits into one empty segment.
            var thisSegments = NullToEmpty(Version).Split('.');
            var otherSegments = NullToEmpty(other.Version).Split('.');
            var minSegmentsLength = Math.Min(thisSegments.Length, otherSegments.Length);

            for(var i = 0; i < minSegmentsLength; i++)
            {
                var result = ComparePart(thisSegments[i], otherSegments[i]);
                if (result != 0)
                {
                    return result;
                }
            }

            if (!forceAllParts)
            {
                return 0;
            }

            // When the common segments are equal, the version with more segments wins, e.g. "4.6"
            // < "4.6.0".
            return thisSegments.Length.CompareTo(otherSegments.Length);
        }

        public bool Equals(VersionComparer? other)
        {
            if(ReferenceEquals(other, null))
            {
                return false;
            }

            if(ReferenceEquals(this, other))
            {
                return true;
            }

            return Version == other.Version;
        }
        
        private static int ComparePart(string thisPart, string otherPart)
        {
            // First try numeric comparison
            if(int.TryParse(thisPart, out var thisValue) && int.TryParse(otherPart, out var otherValue))
            {
                return thisValue.CompareTo(otherValue);
            }

            // Else string comparison
            return string.Compare(thisPart, otherPart, StringComparison.InvariantCulture);
        }
    }
}
