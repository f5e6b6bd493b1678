using NLog;
using PeldaRia.Common;
using PeldaRia.Logging;
using UnityEngine;

namespace Sydenor.UI.Sys.GraphicQuality
{
    /// <summary>
    /// Converts a requested render width into a width and height that keep the display's aspect
    /// ratio. Which rule applied is reported in the out reason.
    /// </summary>
    public static class GraphicsQualityUtils
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Calculates the proper screen resolution vector based on the provided width.
        /// </summary>
        /// <param name="width">The width input.</param>
        /// <param name="forceLargeResolution">
        /// if <c>true</c>, <paramref name="width"/> value will be used as is. Otherwise,
        /// the calculation checks if the provided width surpasses the device display width, and returns the display
        /// resolution if it does.
        /// </param>
        public static Vector2Int GetScreenResolutionFromWidth(int width, bool forceLargeResolution, out string reason)
        {
            var nativeResInfo = Platform.NativeScreenResolution;
            var nativeResolution = new Vector2Int((int)nativeResInfo.x, (int)nativeResInfo.y);

            // When there is a problem with the native resolution reading
            if (nativeResolution.x == 0 || nativeResolution.y == 0)
            {
                var screenResInfo = Platform.ScreenResolution;

                Log.Warn("Unknown native display resolution, using current aspect ratio ({CurrentScreenRes})", screenResInfo);

                // The aspect here is float division of the current screen size. If that size is
                // also zero, the result is NaN or infinity and the height that follows is
                // meaningless. Widths that are too large are not clamped on this path.
                var aspect = screenResInfo.x / screenResInfo.y;

                reason = "unknown native display resolution, using current aspect";

                // For example, width 1280 with a 1920x1080 screen gives aspect 1.777…, so the
                // height is 720.
                return new Vector2Int(width, Mathf.RoundToInt(width / aspect));
            }

            // Make sure the width doesn't surpass display width and force large resolution is false
            if (!forceLargeResolution && width > nativeResolution.x)
            {
                reason = $"requested width({width}) is larger than display width ({nativeResolution.x})";
                // Returns the whole native resolution, not just the clamped width, so the caller
                // gets the display's exact size. For example, 3840 requested on a 2560x1440
                // display gives 2560x1440.
                return nativeResolution;
            }

            // Standard aspect calculation for height
            var aspectRatio = (float)nativeResolution.x / nativeResolution.y;
            var height = Mathf.RoundToInt(width / aspectRatio);
            reason = "standard aspect calculation for height";

            return new Vector2Int(width, height);
        }
    }
}
