/*
 * Static helpers for UI scaling, the mobile safe-area offset, opening URLs and merging rectangles.
 */
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using PeldaRia.Logging;
using PeldaRia.UI;
using PeldaRia.Utils;
using System;
using System.Linq.Expressions;
using UnityEngine;
using UnityEngine.UI;
using Device = UnityEngine.Device;
using Platform = PeldaRia.Common.Platform;

namespace Sydenor.UI.Common {
    public static class UIUtils {
        public static float DefaultHeight => Platform.IsPhone ? 576 : 768;

        /// <summary>
        /// Example: a 1536 px tall screen on a non-phone gives 1536 / 768 = 2, times globalUIScale.
        /// </summary>
        public static float GetScale(float globalUIScale) =>
                UnityEngine.Screen.height / DefaultHeight * globalUIScale;

        /// <summary>
        /// The left safe-area inset as a fraction of Platform.ScreenResolution width; always 0 when
        /// not on mobile.
        /// </summary>
        public static float GetRelativeNotchOffset() {
            if (Platform.IsMobile)
            {
                return UnityEngine.Device.Screen.safeArea.position.x / Platform.ScreenResolution.x;
            }
            return 0;
        }

        public static void OpenUrl(string url) => Application.OpenURL(url);
        public static void OpenUrl(Uri url) => Application.OpenURL(url.ToString());

        /// <summary>
        /// Smallest rect that contains both inputs.
        /// </summary>
        public static Rect Encompass(Rect a, Rect b) {
            var xMin = Mathf.Min(a.xMin, b.xMin);
            var yMin = Mathf.Min(a.yMin, b.yMin);
            var xMax = Mathf.Max(a.xMax, b.xMax);
            var yMax = Mathf.Max(a.yMax, b.yMax);
            return new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
        }
    }
}
