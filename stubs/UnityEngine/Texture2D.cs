// Stand-in for UnityEngine.Texture2D (the engine): pixels kept in memory, set and applied as the
// engine does; nothing is uploaded or drawn.
using System;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        private readonly Color[] pixels;
        private bool readable = true;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            if (width <= 0 || height <= 0)
                throw new ArgumentException("Texture dimensions must be positive");
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        // Blank placeholder that Resources.Load gives for missing art.
        internal Texture2D() : this(1, 1, TextureFormat.RGBA32, false)
        {
        }

        // Coordinates outside the texture wrap or clamp according to wrapMode.
        public void SetPixel(int x, int y, Color color)
        {
            CheckReadable();
            pixels[Index(y, height) * width + Index(x, width)] = color;
        }

        public void SetPixels(Color[] colors)
        {
            SetPixels(0, 0, width, height, colors);
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            CheckReadable();
            if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > width || y + blockHeight > height)
                throw new ArgumentException("Texture2D.SetPixels: block is outside the texture");
            if (colors == null || colors.Length < blockWidth * blockHeight)
                throw new ArgumentException("Texture2D.SetPixels: too few colours for the block");
            for (int row = 0; row < blockHeight; row++)
                Array.Copy(colors, row * blockWidth, pixels, (y + row) * width + x, blockWidth);
        }

        // There is no GPU copy to update; makeNoLongerReadable drops CPU access as the engine does.
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
        {
            CheckReadable();
            if (makeNoLongerReadable)
                readable = false;
        }

        private void CheckReadable()
        {
            if (!readable)
                throw new InvalidOperationException($"Texture '{name}' is not readable");
        }

        private int Index(int coordinate, int size)
        {
            if (wrapMode == TextureWrapMode.Clamp)
                return coordinate < 0 ? 0 : coordinate >= size ? size - 1 : coordinate;
            int wrapped = coordinate % size;
            return wrapped < 0 ? wrapped + size : wrapped;
        }
    }
}
