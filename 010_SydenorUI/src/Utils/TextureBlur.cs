/*
 * Makes a blurred copy of a texture at a chosen output size. GetBlurredTexture crops and resamples
 * the source pixels to the output aspect ratio. It then runs three box-blur passes, sized by
 * CalculateBoxSizes, to approximate a Gaussian blur, and uploads the result to a new texture. Each
 * pass blurs rows into a scratch buffer and then columns back into the shared pixel array, using
 * ColorSum as a running window sum.
 */
using System;
using UnityEngine;


namespace Sydenor.UI.Utils
{
    public static class TextureBlur
    {
        [Obsolete("Avoid calling this directly. Remote images (UICachedRawImageView) have 'Blurred' property. Bundled should be blurred already")]
        public static Texture2D GetBlurredTexture(Texture originalTexture, Vector2Int outputSize, float blurRadius = 5f)
        {
            var texture2d = originalTexture as Texture2D;
            // A null texture also fails this check, and the message then reports "null" as the
            // type.
            if (!(originalTexture is Texture2D))
            {
                throw new ArgumentException("Texture provided must be Texture2D! It's a " + (originalTexture?.GetType().Name ?? "null"), nameof(originalTexture));
            }
            // GetPixels needs a CPU-readable texture; Unity throws for one that isn't.
            Color[] colors = Resample(texture2d.GetPixels(), new Vector2Int(originalTexture.width, originalTexture.height), outputSize);

            var (boxSizeA, boxSizeB, boxSizeC) = CalculateBoxSizes(blurRadius);

            BoxBlur(colors, outputSize.x, outputSize.y, boxSizeA);
            BoxBlur(colors, outputSize.x, outputSize.y, boxSizeB);
            BoxBlur(colors, outputSize.x, outputSize.y, boxSizeC);

            Texture2D texture = new Texture2D(outputSize.x, outputSize.y);
            texture.wrapMode = TextureWrapMode.Clamp;
            texture.SetPixels(colors);
            // Builds mipmaps and then frees the CPU copy, so the returned texture can't be read
            // back with GetPixels.
            texture.Apply(true, true);
            return texture;
        }

        private static Color[] Resample(Color[] original, Vector2Int inputSize, Vector2Int outputSize)
        {
            float inAspectRatio = (float)inputSize.x / inputSize.y;
            float outAspectRatio = (float)outputSize.x / outputSize.y;
            float sampleX = 0.0f;
            float sampleY = 0.0f;
            float sampleSizeX = inputSize.x;
            float sampleSizeY = inputSize.y;
            // Crops the centre of the source to the output aspect: for a 400x200 source and a
            // 100x100 output, a 200-pixel-wide strip starting at x=100 is sampled every 2 pixels.
            if (inAspectRatio > outAspectRatio)
            {
                sampleSizeX = inputSize.y * outAspectRatio;
                sampleX = (inputSize.x - sampleSizeX) * 0.5f;
            }
            else
            {
                sampleSizeY = inputSize.x / outAspectRatio;
                sampleY = (inputSize.y - sampleSizeY) * 0.5f;
            }

            float stepX = sampleSizeX / outputSize.x;
            float stepY = sampleSizeY / outputSize.y;
            Color[] padded = new Color[outputSize.x * outputSize.y];
            for (int y = 0; y < outputSize.y; y++)
            {
                for (int x = 0; x < outputSize.x; x++)
                {
                    // Nearest-neighbour sampling; clamping keeps rounded positions inside the
                    // source.
                    int sampleX1 = Mathf.Clamp(Mathf.RoundToInt(sampleX + x * stepX), 0, inputSize.x - 1);
                    int sampleY1 = Mathf.Clamp(Mathf.RoundToInt(sampleY + y * stepY), 0, inputSize.y - 1);
                    padded[x + y * outputSize.x] = original[sampleX1 + sampleY1 * inputSize.x];
                }
            }

            return padded;
        }

        private static (int, int, int) CalculateBoxSizes(float sigma)
        {
            var numberOfPasses = 3; // almost pixel perfect for a big kernel
            // With the default sigma of 5: sqrt(12*25/3+1)=10.05, floored to 10 and made odd as 9,
            // so the bigger size is 11. The pass count is round(-60/-40)=round(1.5), which
            // Mathf.RoundToInt takes to 2, giving (9, 9, 11). A sigma of 0 gives (1, 1, 1).
            var initialBoxSize = Mathf.FloorToInt(Mathf.Sqrt((12f * sigma * sigma / numberOfPasses) + 1));
            if (initialBoxSize % 2 == 0)
            {
                --initialBoxSize;
            }

            var biggerBoxSize = initialBoxSize + 2;
            var numberOfInitialBoxSizePasses = Mathf.RoundToInt(((12f * sigma * sigma) - (numberOfPasses * initialBoxSize * initialBoxSize) - (4 * numberOfPasses * initialBoxSize) - (3 * numberOfPasses)) /
                                                                (-4 * initialBoxSize - 4));
            // The first numberOfInitialBoxSizePasses passes use the smaller size and the rest use
            // the bigger one.
            return (numberOfInitialBoxSizePasses < 1 ? biggerBoxSize : initialBoxSize,
                numberOfInitialBoxSizePasses < 2 ? biggerBoxSize : initialBoxSize,
                numberOfInitialBoxSizePasses < 3 ? biggerBoxSize : initialBoxSize);
        }

        /// <summary>
        /// Each value is used as a radius, so 9 averages a 19-pixel window; the result ends up back
        /// in colors.
        /// </summary>
        private static void BoxBlur(Color[] colors, int width, int height, int radius)
        {
            Color[] tempColors = new Color[colors.Length];
            HorizontalBoxBlur(colors, tempColors, width, height, radius);
            VerticalBoxBlur(tempColors, colors, width, height, radius);
        }

        private static void HorizontalBoxBlur(Color[] colors, Color[] outputColors, int width, int height, int radius)
        {
            for (int i = 0; i < height; i++)
            {
                var colorSum = new ColorSum();
                // Primes the sum with 2*radius+1 samples at clamped indices. The first step's add
                // and subtract then leave the window centred on pixel 0, with edge pixels
                // repeated, and the count stays at 2*radius+1.
                for (int j = -radius - 1; j < radius; j++)
                {
                    colorSum.Add(colors[Mathf.Clamp(j, 0, width - 1) + i * width]);
                }
                for (int j = 0; j < width; j++)
                {
                    colorSum.Add(colors[Mathf.Clamp(j + radius, 0, width - 1) + i * width]);
                    colorSum.Subtract(colors[Mathf.Clamp(j - radius - 1, 0, width - 1) + i * width]);
                    outputColors[j + i * width] = colorSum.Average();
                }
            }
        }

        private static void VerticalBoxBlur(Color[] colors, Color[] outputColors, int width, int height, int radius)
        {
            for (int i = 0; i < width; i++)
            {
                var colorSum = new ColorSum();
                for (int j = -radius - 1; j < radius; j++)
                {
                    colorSum.Add(colors[i + Mathf.Clamp(j, 0, height - 1) * width]);
                }
                for (int j = 0; j < height; j++)
                {
                    colorSum.Add(colors[i + Mathf.Clamp(j + radius, 0, height - 1) * width]);
                    colorSum.Subtract(colors[i + Mathf.Clamp(j - radius - 1, 0, height - 1) * width]);
                    outputColors[i + j * width] = colorSum.Average();
                }
            }
        }

        private class ColorSum
        {
            /// <summary>
            /// Per-channel running totals; count is the divisor for Average and stays above zero
            /// while the window holds samples.
            /// </summary>
            public float r, g, b, a;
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
