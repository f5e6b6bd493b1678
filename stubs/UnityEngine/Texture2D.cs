// Stand-in for UnityEngine.Texture2D (the engine): pixels kept in memory, set and applied as the
// engine does; nothing is uploaded or drawn. JPEG data is decoded and encoded by LibJpeg.NET.
using System;
using System.IO;
using BitMiracle.LibJpeg;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        private Color[] pixels;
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

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
            : this(width, height, textureFormat, mipChain)
        {
        }

        // Bottom row first, as in the engine.
        public Color[] GetPixels()
        {
            CheckReadable();
            return (Color[])pixels.Clone();
        }

        // A new size with blank pixels.
        public void Reinitialize(int width, int height)
        {
            if (width <= 0 || height <= 0)
                throw new ArgumentException("Texture dimensions must be positive");
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public void Apply() => Apply(true, false);

        // Replaces size and pixels with the decoded JPEG image; false (texture unchanged) when the
        // data is not an image the stand-in reads.
        public bool LoadImage(byte[] data)
        {
            CheckReadable();
            JpegImage image;
            try
            {
                image = new JpegImage(new MemoryStream(data));
            }
            catch (Exception)
            {
                return false;
            }
            int components = image.ComponentsPerSample;
            var loaded = new Color[image.Width * image.Height];
            for (int row = 0; row < image.Height; row++)
            {
                var bytes = image.GetRow(row).ToBytes();
                // JPEG rows run from the top; the texture's first row is the bottom one.
                int y = image.Height - 1 - row;
                for (int x = 0; x < image.Width; x++)
                {
                    float r = bytes[x * components] / 255f;
                    float g = components >= 3 ? bytes[x * components + 1] / 255f : r;
                    float b = components >= 3 ? bytes[x * components + 2] / 255f : r;
                    loaded[y * image.Width + x] = new Color(r, g, b, 1f);
                }
            }
            width = image.Width;
            height = image.Height;
            pixels = loaded;
            return true;
        }

        // At the engine's default quality, 75.
        public byte[] EncodeToJPG()
        {
            CheckReadable();
            var rows = new SampleRow[height];
            for (int row = 0; row < height; row++)
            {
                int y = height - 1 - row;
                var bytes = new byte[width * 3];
                for (int x = 0; x < width; x++)
                {
                    var color = pixels[y * width + x];
                    bytes[x * 3] = ToByte(color.r);
                    bytes[x * 3 + 1] = ToByte(color.g);
                    bytes[x * 3 + 2] = ToByte(color.b);
                }
                rows[row] = new SampleRow(bytes, width, 8, 3);
            }
            using (var output = new MemoryStream())
            {
                new JpegImage(rows, Colorspace.RGB).WriteJpeg(output, new CompressionParameters { Quality = 75 });
                return output.ToArray();
            }
        }

        // The engine compresses for the GPU; with no GPU the pixels stay as they are.
        public void Compress(bool highQuality)
        {
        }

        private static byte ToByte(float value) => (byte)Math.Round(Mathf.Clamp01(value) * 255f);

        // The stand-in's raw data is 8-bit RGBA, bottom row first, whatever format the texture was made with.
        public UnityEngine.Experimental.Rendering.GraphicsFormat graphicsFormat =>
            UnityEngine.Experimental.Rendering.GraphicsFormat.R8G8B8A8_SRGB;

        // A copy of the pixels in the layout graphicsFormat names (the engine gives a view of its own memory).
        public Unity.Collections.NativeArray<T> GetRawTextureData<T>() where T : struct
        {
            CheckReadable();
            var bytes = new byte[width * height * 4];
            for (int i = 0; i < pixels.Length; i++)
            {
                var color = pixels[i];
                bytes[i * 4] = ToByte(color.r);
                bytes[i * 4 + 1] = ToByte(color.g);
                bytes[i * 4 + 2] = ToByte(color.b);
                bytes[i * 4 + 3] = ToByte(color.a);
            }
            var elements = System.Runtime.InteropServices.MemoryMarshal.Cast<byte, T>(bytes).ToArray();
            return new Unity.Collections.NativeArray<T>(elements, Unity.Collections.Allocator.Persistent);
        }

        // PNG data with alpha, written by BigGustave.
        public byte[] EncodeToPNG()
        {
            CheckReadable();
            var builder = BigGustave.PngBuilder.Create(width, height, true);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    var color = pixels[y * width + x];
                    // PNG rows run from the top; the texture's first row is the bottom one.
                    builder.SetPixel(new BigGustave.Pixel(ToByte(color.r), ToByte(color.g), ToByte(color.b), ToByte(color.a), false),
                        x, height - 1 - y);
                }
            }
            return builder.Save();
        }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Color GetPixel(int x, int y)
        {
            CheckReadable();
            return pixels[Index(y, height) * width + Index(x, width)];
        }

        // Copies a block of RenderTexture.active (cleared pixels when it holds none) to (destX, destY).
        public void ReadPixels(Rect source, int destX, int destY)
        {
            CheckReadable();
            var active = RenderTexture.active;
            for (var y = 0; y < (int)source.height; y++)
            {
                for (var x = 0; x < (int)source.width; x++)
                {
                    int sx = (int)source.x + x, sy = (int)source.y + y, tx = destX + x, ty = destY + y;
                    if (tx < 0 || ty < 0 || tx >= width || ty >= height)
                        continue;
                    var inSource = active != null && active.pixels != null && active.pixels.Length == active.width * active.height && sx >= 0 && sy >= 0 && sx < active.width && sy < active.height;
                    pixels[ty * width + tx] = inSource ? active.pixels[sy * active.width + sx] : Color.clear;
                }
            }
        }

        public void Apply(bool updateMipmaps) => Apply(updateMipmaps, false);

        public bool isReadable => readable;

        // Bottom row first, as in the engine.
        public Color32[] GetPixels32()
        {
            CheckReadable();
            var result = new Color32[pixels.Length];
            for (int i = 0; i < pixels.Length; i++)
                result[i] = pixels[i];
            return result;
        }

        public void SetPixels32(Color32[] colors)
        {
            CheckReadable();
            if (colors == null || colors.Length < pixels.Length)
                throw new ArgumentException("Texture2D.SetPixels32: too few colours for the texture");
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = colors[i];
        }

        public void SetPixels32(int x, int y, int blockWidth, int blockHeight, Color32[] colors)
        {
            CheckReadable();
            if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > width || y + blockHeight > height)
                throw new ArgumentException("Texture2D.SetPixels32: block is outside the texture");
            if (colors == null || colors.Length < blockWidth * blockHeight)
                throw new ArgumentException("Texture2D.SetPixels32: too few colours for the block");
            for (int row = 0; row < blockHeight; row++)
                for (int col = 0; col < blockWidth; col++)
                    pixels[(y + row) * width + x + col] = colors[row * blockWidth + col];
        }
    }
}
