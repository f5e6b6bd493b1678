/*
 * Holds the arithmetic for how much disk space video downloads need. Each unfinished download
 * reserves the bytes still to fetch plus a merge allowance, which is reduced by any merge output
 * already written. A new download needs its size plus the merge allowance, less any bytes it frees
 * on the same volume.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Sydenor.Backend.Route.Video
{
    internal static class VideoDownloadSpace
    {
        /// <summary>
        /// Both parts are floored at zero. For example, a 100 MB video with 40 MB downloaded and no
        /// merge output reserves 60 + 100 = 160 MB.
        /// </summary>
        public static long GetReservedBytes(long videoSize, long downloadedBytes, long mergeOutputBytes)
        {
            var remainingDownloadBytes = Math.Max(0, videoSize - downloadedBytes);
            var remainingMergeOverheadBytes = Math.Max(0, GetMergeOverhead(videoSize) - mergeOutputBytes);

            return remainingDownloadBytes + remainingMergeOverheadBytes;
        }

        public static long GetReservedBytes(IEnumerable<(long VideoSize, long DownloadedBytes, long MergeOutputBytes)>
            unfinishedDownloads)
        {
            var reservedBytes = 0L;
            foreach (var (videoSize, downloadedBytes, mergeOutputBytes) in unfinishedDownloads)
            {
                reservedBytes += GetReservedBytes(videoSize, downloadedBytes, mergeOutputBytes);
            }

            return reservedBytes;
        }

        /// <summary>
        /// For example, a 100 MB video that replaces 30 MB of existing files needs 100 + 100 − 30 =
        /// 170 MB.
        /// </summary>
        public static long GetRequiredBytes(long videoSize, long freedBytes)
        {
            return videoSize + GetMergeOverhead(videoSize) - freedBytes;
        }

        public static long GetFreedBytes(string replacedVideoPath, string destinationVideoPath,
            long replacedVideoOccupiedBytes)
        {
            return IsOnSameVolume(replacedVideoPath, destinationVideoPath)
                ? replacedVideoOccupiedBytes
                : 0;
        }

        /// <summary>
        /// Compares path roots without regard to case, so paths with no root compare as equal.
        /// </summary>
        public static bool IsOnSameVolume(string path, string otherPath)
        {
            return string.Equals(
                Path.GetPathRoot(path),
                Path.GetPathRoot(otherPath),
                StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Unknown free space (null) is treated as enough.
        /// </summary>
        public static bool HasEnoughSpace(long? freeSpace, long requiredBytes)
        {
            return freeSpace is null || freeSpace.Value >= requiredBytes;
        }

        public static long GetMergeOverhead(long videoSize)
        {
            // Temporary merge output is currently capped at roughly the final video size.
            return videoSize;
        }
    }
}
