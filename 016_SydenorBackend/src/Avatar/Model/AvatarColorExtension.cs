/*
 * Extension methods that convert avatar colour strings to Unity Color values and back, delegating
 * both directions to the ColorUtils hex helpers.
 */
using Sydenor.Backend.Utils;
using UnityEngine;

namespace Sydenor.Backend.Avatar.Model
{
    public static class AvatarColorExtension
    {
        public static Color ToUnityColor(this string hexColor)
        {
            return ColorUtils.FromHex(hexColor);
        }

        public static string ToUnityColorString(this Color me)
        {
            return ColorUtils.ToHexRGB(me);
        }
    }
}
