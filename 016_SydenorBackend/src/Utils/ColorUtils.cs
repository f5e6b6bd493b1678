/*
 * Converts colors to and from hex strings through Unity's ColorUtility, finds the nearest color in
 * a palette and classifies brightness. The two-argument FromHex wraps the throwing one and turns
 * any failure into a fallback color.
 */
using System;
using UnityEngine;

namespace Sydenor.Backend.Utils
{
    public static class ColorUtils
    {
        public static Color FromHex(string hexString)
        {
            if (string.IsNullOrEmpty(hexString))
            {
                throw new ArgumentNullException(nameof(hexString), "hexString must be valid hexadecimal string");
            }

            // A missing leading # is added, so "FF8800" and "#FF8800" parse alike.
            if (!hexString.StartsWith("#"))
            {
                hexString = "#" + hexString;
            }

            if (ColorUtility.TryParseHtmlString(hexString, out var color))
            {
                return color;
            }
            
            throw new ArgumentException(hexString + " is an invalid hexadecimal string", nameof(hexString));
        }

        public static Color FromHex(string hexString, Color defaultColor)
        {
            try
            {
                return FromHex(hexString);
            }
            catch
            {
                // Any exception, including the one for null or empty input, yields defaultColor.
                return defaultColor;
            }
        }

        public static string ToHexRGB(Color color)
        {
            return ColorUtility.ToHtmlStringRGB(color);
        }

        public static string ToHexRGBA(Color color)
        {
            return ColorUtility.ToHtmlStringRGBA(color);
        }

        /// <summary>
        /// Picks the smallest squared RGB distance and ignores alpha. An equal color returns at
        /// once, ties keep the earlier index, and an empty array gives -1.
        /// </summary>
        public static int IndexOfClosest(Color[] colors, Color color)
        {
            var minDistance = float.MaxValue;
            var colorIndex = -1;
            for (var i = 0; i < colors.Length; i++)
            {
                var c = colors[i];
                if (c == color)
                {
                    return i;
                }
                
                var dR = c.r - color.r;
                var dG = c.g - color.g;
                var dB = c.b - color.b;
                
                var distance = dR * dR + dG * dG + dB * dB;
                if (!(distance < minDistance)) continue;
                minDistance = distance;
                colorIndex = i;
            }

            return colorIndex;
        }
        
        public static bool IsBright(this Color color)
        {
            // Compares weighted luma (0.299, 0.587, 0.114) against 0.51: pure green scores 0.587
            // and is bright, while pure red scores 0.299 and is not.
            return (0.299 * color.r) + (0.587 * color.g) + (0.114 * color.b) > 0.51f;
        }
    }
}
