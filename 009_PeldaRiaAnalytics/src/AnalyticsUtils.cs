/*
 * Classifies the machine's graphics hardware for analytics: whether the GPU is likely dedicated,
 * and its memory in whole gigabytes. The parameterless overloads read Unity's SystemInfo and pass
 * the values to overloads that take them directly.
 */
using System;
using PeldaRia.Common;
using UnityEngine;

namespace PeldaRia.Analytics
{
    public static class AnalyticsUtils
    {
        private const string AmdFullName = "advanced micro devices";
        private const string AmdName = "amd";
        private const string IntelName = "intel";
        private const string NvidiaName = "nvidia";

        /// <summary>
        /// Try to determine dedicated/integrated status of a gpu. Default value is true
        /// </summary>
        public static bool IsGpuDedicated()
        {
            return IsGpuDedicated(Platform.IsMobile, SystemInfo.graphicsDeviceName, SystemInfo.graphicsDeviceVendor);
        }
        /// <summary>
        /// Vendor checks run in order, so any string naming NVIDIA returns true before the Intel or
        /// AMD rules apply. Examples: "Intel(R) UHD Graphics" gives false, "Intel Arc A770" true,
        /// "AMD Radeon(TM) Graphics" false, "AMD Radeon RX 6800" true, and an unrecognised vendor
        /// true.
        /// </summary>
        public static bool IsGpuDedicated(bool isMobile, string graphicsDeviceName, string graphicsDeviceVendor)
        {
            // unlikely there are discrete GPUs on mobile devices
            if (isMobile)
            {
                return false;
            }

            // Null inputs become empty strings, and lowercasing makes every substring match
            // case-insensitive.
            var graphicsName = (graphicsDeviceName ?? string.Empty).ToLowerInvariant();
            var deviceVendor = (graphicsDeviceVendor ?? string.Empty).ToLowerInvariant();
            var combined = graphicsName + " " + deviceVendor.Trim();

            if (combined.Contains(NvidiaName))
            {
                return true;
            }

            if (combined.Contains(IntelName))
            {
                return combined.Contains("arc") || combined.Contains("dg2") || combined.Contains("dg1");
            }

            if (combined.Contains(AmdFullName) || combined.Contains(AmdName))
            {
                // Only the device name is tested here, so "graphics" in the vendor string does not
                // change the result.
                return !graphicsName.Contains("graphics");
            }

            return true;
        }

        public static int GetVideoMemoryGb()
        {
            return GetVideoMemoryGb(SystemInfo.graphicsMemorySize);
        }

        /// <summary>
        /// Converts megabytes to gigabytes with Math.Round's default round-half-to-even, then caps
        /// at 32: 1536 gives 2, 2560 gives 2, 4000 gives 4, 40960 gives 32.
        /// </summary>
        public static int GetVideoMemoryGb(int value)
        {
            return Math.Min(32, (int) Math.Round(value / 1024.0, 0));
        }
    }
}
