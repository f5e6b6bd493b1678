// Stand-in for UnityEngine.ImageConversion (the engine): encodes raw pixel data, off the main
// thread, as an image file. JPEG data is encoded by LibJpeg.NET.
using System;
using System.IO;
using System.Runtime.InteropServices;
using BitMiracle.LibJpeg;
using Unity.Collections;
using UnityEngine.Experimental.Rendering;

namespace UnityEngine
{
    public static class ImageConversion
    {
        // Pixel rows run from the bottom, as a texture's raw data does; rowBytes 0 means packed rows.
        public static NativeArray<byte> EncodeNativeArrayToJPG<T>(NativeArray<T> input, GraphicsFormat format,
            uint width, uint height, uint rowBytes = 0, int quality = 75) where T : struct
        {
            if (format != GraphicsFormat.R8G8B8A8_SRGB)
                throw new ArgumentException($"Unsupported graphics format {format}", nameof(format));
            const int bytesPerPixel = 4;
            var data = MemoryMarshal.AsBytes(input.Buffer.AsSpan());
            int stride = rowBytes == 0 ? (int)width * bytesPerPixel : (int)rowBytes;
            if (data.Length < stride * (int)height)
                throw new ArgumentException("The array holds fewer bytes than the image needs", nameof(input));
            var rows = new SampleRow[height];
            for (int row = 0; row < height; row++)
            {
                var source = data.Slice(((int)height - 1 - row) * stride);
                var bytes = new byte[width * 3];
                for (int x = 0; x < width; x++)
                {
                    bytes[x * 3] = source[x * bytesPerPixel];
                    bytes[x * 3 + 1] = source[x * bytesPerPixel + 1];
                    bytes[x * 3 + 2] = source[x * bytesPerPixel + 2];
                }
                rows[row] = new SampleRow(bytes, (int)width, 8, 3);
            }
            using (var output = new MemoryStream())
            {
                new JpegImage(rows, Colorspace.RGB).WriteJpeg(output, new CompressionParameters { Quality = quality });
                return new NativeArray<byte>(output.ToArray(), Allocator.Persistent);
            }
        }
    }
}
