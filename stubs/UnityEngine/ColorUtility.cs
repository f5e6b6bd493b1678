// Stand-in for UnityEngine.ColorUtility (the engine): colours to and from HTML hex text.
using System;
using System.Globalization;

namespace UnityEngine
{
    public static class ColorUtility
    {
        // Reads "#RGB", "#RGBA", "#RRGGBB" or "#RRGGBBAA"; alpha is 1 when not given.
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color(1f, 1f, 1f, 1f);
            // Without a leading '#' this stub gives false, unlike Unity, which also reads a set of
            // colour names such as "red" or "white".
            if (string.IsNullOrEmpty(htmlString) || htmlString[0] != '#')
                return false;

            var hex = htmlString.Substring(1);
            if (hex.Length == 3 || hex.Length == 4)
            {
                var expanded = new char[hex.Length * 2];
                for (int i = 0; i < hex.Length; i++)
                {
                    expanded[2 * i] = hex[i];
                    expanded[2 * i + 1] = hex[i];
                }
                hex = new string(expanded);
            }
            if (hex.Length != 6 && hex.Length != 8)
                return false;
            if (!uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var value))
                return false;
            if (hex.Length == 6)
                value = (value << 8) | 0xFF;

            color = new Color(((value >> 24) & 0xFF) / 255f, ((value >> 16) & 0xFF) / 255f,
                ((value >> 8) & 0xFF) / 255f, (value & 0xFF) / 255f);
            return true;
        }

        // "RRGGBB", upper case, no '#'.
        public static string ToHtmlStringRGB(Color color) =>
            $"{ToByte(color.r):X2}{ToByte(color.g):X2}{ToByte(color.b):X2}";

        // "RRGGBBAA", upper case, no '#'.
        public static string ToHtmlStringRGBA(Color color) =>
            $"{ToByte(color.r):X2}{ToByte(color.g):X2}{ToByte(color.b):X2}{ToByte(color.a):X2}";

        private static byte ToByte(float channel) => (byte)Math.Round(Math.Max(0f, Math.Min(1f, channel)) * 255f);
    }
}
