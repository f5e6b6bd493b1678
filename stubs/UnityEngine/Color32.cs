// Stand-in for UnityEngine.Color32 (the engine): a colour of four bytes, converted to and from the
// float Color by the byte scale 0..255.
using System;

namespace UnityEngine
{
    public struct Color32 : IEquatable<Color32>
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);

        public static implicit operator Color32(Color c) => new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));

        private static byte ToByte(float v) => (byte)Math.Round(Math.Max(0f, Math.Min(1f, v)) * 255f);

        public bool Equals(Color32 other) => r == other.r && g == other.g && b == other.b && a == other.a;
        public override bool Equals(object other) => other is Color32 c && Equals(c);
        public override int GetHashCode() => (r << 24) | (g << 16) | (b << 8) | a;
        public override string ToString() => $"RGBA({r}, {g}, {b}, {a})";
    }
}
