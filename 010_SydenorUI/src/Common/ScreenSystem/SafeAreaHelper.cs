/*
 * Reports how much of the screen width a display cutout takes on each side, as a fraction of
 * Screen.width. Non-mobile platforms always get 0, and on iOS a side counts only when the device
 * is rotated so the cutout faces it.
 */
using UnityEngine;
using Screen = UnityEngine.Device.Screen;

namespace Sydenor.UI.Common.ScreenSystem
{
    public static class SafeAreaHelper
    {
        public static bool IsCutoutOnTheLeft => GetRelativeLeftOffset() > 0f;

        public static bool IsCutoutOnTheRight => GetRelativeRightOffset() > 0f;
        
        public static float GetRelativeLeftOffset()
        {
            if (!global::PeldaRia.Common.Platform.IsMobile)
                return 0f;
            
            var safeArea = Screen.safeArea;
            var screenWidth = Screen.width;

            if (global::PeldaRia.Common.Platform.IsIos && 
                Screen.orientation is not ScreenOrientation.LandscapeLeft)
            {
                return 0f;
            }

            // For example, a safe area starting at x = 88 on a 2000-pixel-wide screen gives 0.044.
            return safeArea.x / screenWidth;
        }

        public static float GetRelativeRightOffset()
        {
            if (!global::PeldaRia.Common.Platform.IsMobile)
                return 0f;
            
            var safeArea = Screen.safeArea;
            var screenWidth = Screen.width;
            
            if (global::PeldaRia.Common.Platform.IsIos && 
                Screen.orientation is not ScreenOrientation.LandscapeRight)
            {
                return 0f;
            }

            // The right inset is the gap between the safe area's right edge and the screen edge:
            // (2000 - 1912) / 2000 = 0.044.
            return (screenWidth - safeArea.xMax) / screenWidth;
        }
    }
}
