/*
 * Produces a blurred Texture2D from a source texture. The pixels are center-cropped and resampled
 * to the output size, blurred three times with box sizes from CalculateBoxSizes, and written to a
 * new texture. Each box blur runs a horizontal pass into a temporary array and a vertical pass
 * back into the same color array, so all three passes work in place on one buffer.
 */
using System;
using System.Runtime.CompilerServices;
using JetBrains.Annotations;
using UnityEngine;

namespace Sydenor.UI.Common.Tiles.Utils
{
    /// <summary>
    /// Static class for getting a blurred texture based on providing texture.
    /// </summary>
    public static class TextureBlur
    {
        [Obsolete("Avoid calling this directly. Remote images (UICachedRawImageView) have 'Blurred' property. Bundled should be blurred already")]
        public static Texture2D GetBlurredTexture(Texture originalTexture, Vector2Int outputSize,
            float blurRadius = 5f)
        {
            if (originalTexture is not Texture2D texture)
                throw new ArgumentException("Texture provided must be Texture2D! It's a " + (originalTexture?.GetType().Name ?? "null"), nameof(originalTexture));

            // Unity's GetPixels needs the source texture to be CPU-readable; a non-readable
            // texture throws here.
            var colors = Resample(
                texture.GetPixels(),
                new Vector2Int(originalTexture.width, originalTexture.height),
                outputSize
            );

            var boxSizes = CalculateBoxSizes(blurRadius);
            var boxSize1 = boxSizes.Item1;
            var boxSize2 = boxSizes.Item2;
            var boxSize3 = boxSizes.Item3;
            
            BoxBlur(colors, outputSize.x, outputSize.y, boxSize1);
            BoxBlur(colors, outputSize.x, outputSize.y, boxSize2);
            BoxBlur(colors, outputSize.x, outputSize.y, boxSize3);

            var blurredTexture = new Texture2D(outputSize.x, outputSize.y);
            blurredTexture.wrapMode = TextureWrapMode.Clamp;
            blurredTexture.SetPixels(colors);
            // Apply(true, true) builds mipmaps and then marks the texture no longer readable, so
            // callers cannot read its pixels back on the CPU.
            blurredTexture.Apply(true, true);
            
            return blurredTexture;
        }

        [Pure]
        private static Color[] Resample(Color[] original, Vector2Int inputSize, Vector2Int outputSize)
        {
            float inputTexAspectRatio = (float)inputSize.x / inputSize.y;
            float outputTexAspectRatio = (float)outputSize.x / outputSize.y;

            float offsetWidth = 0f;
            float offsetHeight = 0f;
            float resampleWidth = inputSize.x;
            float resampleHeight = inputSize.y;
            
            if (inputTexAspectRatio > outputTexAspectRatio)
            {
                resampleWidth = inputSize.y * outputTexAspectRatio;
                offsetWidth = (inputSize.x - resampleWidth) / 2;
            }
            else
            {
                resampleHeight = inputSize.x / outputTexAspectRatio;
                offsetHeight = (inputSize.y - resampleHeight) / 2;
            }
            
            float widthStep = resampleWidth / outputSize.x;
            float heightStep = resampleHeight / outputSize.y;
            
            var resampledColors = new Color[outputSize.x * outputSize.y];
            for (var y = 0; y < outputSize.y; y++)
            {
                for (var x = 0; x < outputSize.x; x++)
                {
                    // Clamping keeps rounded coordinates inside the input when offset plus step
                    // lands past the last pixel.
                    int originalX = Mathf.Clamp(Mathf.RoundToInt(offsetWidth + x * widthStep), 0, inputSize.x - 1);
                    int originalY = Mathf.Clamp(Mathf.RoundToInt(offsetHeight + y * heightStep), 0, inputSize.y - 1);
                    resampledColors[x + y * outputSize.x] = original[originalX + originalY * inputSize.x];
                }
            }

            return resampledColors;
        }

        [Pure]
        private static (int, int, int) CalculateBoxSizes(float sigma)
        {
            const int n = 3; // Number of box filters
            int baseBoxSize = Mathf.FloorToInt(Mathf.Sqrt(12 * sigma * sigma / n + 1));
            if (baseBoxSize % 2 == 0)
                baseBoxSize -= 1;
            int largerBoxSize = baseBoxSize + 2; // The next odd number above baseBoxSize.
            int baseBoxCountForLargerSize = Mathf.RoundToInt((12 * sigma * sigma - n * baseBoxSize * baseBoxSize - 4 * n * baseBoxSize - 3 * n) / (-4 * baseBoxSize - 4));
            int boxSize1 = (baseBoxCountForLargerSize < 1) ? largerBoxSize : baseBoxSize;
            int boxSize2 = (baseBoxCountForLargerSize < 2) ? largerBoxSize : baseBoxSize;
            int boxSize3 = (baseBoxCountForLargerSize < 3) ? largerBoxSize : baseBoxSize;
            return (boxSize1, boxSize2, boxSize3);
        }

        /// <summary>
        /// The horizontal pass writes to a separate array because it reads neighbours it would
        /// otherwise overwrite; the vertical pass then writes the result back into colors.
        /// </summary>
        private static void BoxBlur(Color[] colors, int width, int height, int radius)
        {
            var outputColors = new Color[colors.Length];
            HorizontalBoxBlur(colors, outputColors, width, height, radius);
            VerticalBoxBlur(outputColors, colors, width, height, radius);
        }

        /// <summary>
        /// Sliding-window average per row: the window covers columns w-radius..w+radius, 2*radius+1
        /// pixels, and out-of-range indices are clamped so edge pixels repeat.
        /// </summary>
        private static void HorizontalBoxBlur(Color[] colors, Color[] outputColors, int width, int height, int radius)
        {
            for (var h = 0; h < height; h++)
            {
                var sum = new ColorSum();
                // Preloads columns -radius-1..radius-1, so the first add/subtract pair below
                // shifts the window to exactly -radius..radius for w = 0.
                for (var i = -radius - 1; i < radius; i++)
                    sum.Add(colors[Mathf.Clamp(i, 0, width - 1) + h * width]);
                for (var w = 0; w < width; w++)
                {
                    sum.Add(colors[Mathf.Clamp(w + radius, 0, width - 1) + h * width]);
                    sum.Subtract(colors[Mathf.Clamp(w - radius - 1, 0, width - 1) + h * width]);
                    outputColors[w + h * width] = sum.Average();
                }
            }
        }

        /// <summary>
        /// Same sliding window as HorizontalBoxBlur, run down each column.
        /// </summary>
        private static void VerticalBoxBlur(Color[] colors, Color[] outputColors, int width, int height, int radius)
        {
            for (var w = 0; w < width; w++)
            {
                var sum = new ColorSum();
                for (var i = -radius - 1; i < radius; i++)
                    sum.Add(colors[w + Mathf.Clamp(i, 0, height - 1) * width]);
                for (var h = 0; h < height; h++)
                {
                    sum.Add(colors[w + Mathf.Clamp(h + radius, 0, height - 1) * width]);
                    sum.Subtract(colors[w + Mathf.Clamp(h - radius - 1, 0, height - 1) * width]);
                    outputColors[w + h * width] = sum.Average();
                }
            }
        }

        /// <summary>
        /// Running RGBA sums plus a sample count. The count stays 2*radius+1 during the slide
        /// because each Add is paired with a Subtract.
        /// </summary>
        private class ColorSum
        {
            public float r;
            public float g;
            public float b;
            public float a;
            private int count;

            public void Add(Color color)
            {
                r += color.r;
                g += color.g;
                b += color.b;
                a += color.a;
                count++;
            }

            public void Subtract(Color color)
            {
                r -= color.r;
                g -= color.g;
                b -= color.b;
                a -= color.a;
                count--;
            }

            public Color Average()
            {
                return new Color(r / count, g / count, b / count, a / count);
            }
        }
    }
}
