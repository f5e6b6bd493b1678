using System;
using PeldaRia.Maths;
using UnityEngine;

namespace PeldaRia.Utils.Drawing
{
    public static class Graphics2DUtils
    {
        /// <summary>
        /// Colours are sampled once along the width and the same row is copied into every row, so
        /// the gradient runs left to right and is constant vertically.
        /// </summary>
        public static Texture2D CreateHorizontalLinearGradientTexture(int width, int height, Color[] colors,
            float[] locations = null, float start = 0, float end = 1)
        {
            var texture = new Texture2D(width, height, TextureFormat.RGBA32, false);

            // Make sure it's clamped so that we don't have trouble with gradients that allow alpha
            texture.wrapMode = TextureWrapMode.Clamp;

            // Create the pixel array for the line of gradient
            var pixels = CreateLinearGradientPixels(width, colors, locations, start, end);

            // Copy the pixels of the line into another row
            for (var y = 0; y < height; y++)
            {
                texture.SetPixels(0, y, width, 1, pixels);
            }

            // Apply with makeNoLongerReadable true frees the CPU copy; later GetPixels or
            // SetPixels on this texture will fail.
            texture.Apply(false, true);
            return texture;
        }

        public static Texture2D CreateVerticalLinearGradientTexture(int width, int height, Color[] colors,
            float[] locations = null, float start = 0, float end = 1)
        {
            var texture = new Texture2D(width, height, TextureFormat.RGBA32, false);

            // Make sure it's clamped so that we don't have trouble with gradients that allow alpha
            texture.wrapMode = TextureWrapMode.Clamp;

            // Create the pixel array for the line of gradient
            var pixels = CreateLinearGradientPixels(height, colors, locations, start, end);
            // Texture rows start at the bottom, so the line is reversed to put the first colour at
            // the top row.
            Array.Reverse(pixels);

            // Copy the pixels of the line into another column
            for (var x = 0; x < width; x++)
            {
                texture.SetPixels(x, 0, 1, height, pixels);
            }

            texture.Apply(false, true);
            return texture;
        }

        /// <summary>
        /// Each pixel is projected onto the start-to-end line; t is 0 at startPoint and 1 at
        /// endPoint, clamped outside that span. For example, start (0,0), end (10,0) gives pixel
        /// (5,3) a t of 0.5.
        /// </summary>
        public static Texture2D CreateLinearGradientTexture(int width, int height, Vector2 startPoint, Vector2 endPoint,
            Color[] colors, float[] locations = null)
        {
            // Create the texture
            var pixels = new Color[width * height];

            // Because shit has to be simple right? - just return the single colour if the gradient is pointless
            if ((startPoint - endPoint) == Vector2.zero)
            {
                // Zero-length line would divide by zero in the projection, so the first colour
                // fills everything instead.
                Array.Fill(pixels, colors[0]);
            }
            else
            {
                if (locations == null)
                {
                    locations = GetUniformGradientLocations(colors.Length);
                }

                // The line is this simple - the choice in gradient style becomes the choice in function we project onto, or whether we do bounds testing
                var gradientLine = endPoint - startPoint;
                for (var y = 0; y < height; y++)
                {
                    for (var x = 0; x < width; x++)
                    {
                        var t = Vector2.Dot(new Vector2(x, y) - startPoint, gradientLine) / gradientLine.sqrMagnitude;
                        t = Mathf.Clamp01(t);
                        var color = GetLinearGradientColor(colors, locations, t);
                        pixels[y * width + x] = color;
                    }
                }
            }

            // Create the texture from the gradient
            var texture = new Texture2D(width, height, TextureFormat.RGBA32, true);
            texture.wrapMode = TextureWrapMode.Clamp;
            texture.SetPixels(pixels);
            // Unlike the other builders this texture keeps mipmaps, and Apply regenerates them
            // before the texture becomes unreadable.
            texture.Apply(true, true);

            return texture;
        }

        /// <summary>
        /// Samples size colours evenly from start to end inclusive. For example, size 5 with start
        /// 0 and end 1 samples t = 0, 0.25, 0.5, 0.75, 1. A size of 1 samples only start.
        /// </summary>
        public static Color[] CreateLinearGradientPixels(int size, Color[] colors, float[] locations = null,
            float start = 0, float end = 1)
        {
            if (locations == null)
            {
                locations = GetUniformGradientLocations(colors.Length);
            }

            var output = new Color[size];
            var divisor = size > 1 ? (end - start) / (size - 1) : 0;
            for (var i = 0; i < size; i++)
            {
                var t = start + (i * divisor);
                output[i] = GetLinearGradientColor(colors, locations, t);
            }

            return output;
        }

        public static Texture2D CreateRadialGradientTexture(int size, Color[] colors, float[] locations = null, float start = 0, float end = 1)
        {
            var pixels = CreateRadialGradientPixels(size, colors, locations, start, end);
            var texture = new Texture2D(size, size, TextureFormat.RGBA32, false);
            texture.wrapMode = TextureWrapMode.Clamp;

            for (var x = 0; x < size; x++)
            {
                // Each inner array is one column of x, laid bottom to top.
                texture.SetPixels(x, 0, 1, size, pixels[x]);
            }

            texture.Apply(false, true);
            return texture;
        }

        /// <summary>
        /// Distance from the centre indexes a line as long as the half-diagonal. For example, size
        /// 100 gives origin (50,50) and radius 71, so corners reach the last colour.
        /// </summary>
        public static Color[][] CreateRadialGradientPixels(int size, Color[] colors, float[] locations = null, float start = 0, float end = 1)
        {
            var origin = Vector2.one * size * 0.5f;
            var radius = (int)Mathf.Ceil(origin.magnitude);
            var colorLine = CreateLinearGradientPixels(radius, colors, locations, start, end);
            
            // Now we can go and make the circular gradient
            var output = new Color[size][];
            for (var x = 0; x < size; x++)
            {
                // We can create an array for all of our output pixels
                output[x] = new Color[size];

                for (var y = 0; y < size; y++)
                {
                    var position = new Vector2(x, y);
                    // Instead of doing this circularly, it's more efficient to go in a radial pattern, colouring in from the 
                    // outside inwards - as locked in by the image being generated specifically with an origin - then we can just index to the color we need
                    // via the magnitude/distance, plus we shouldn't have to worry about leaky gradient regions
                    var distance = Mathf.Clamp(Vector2.Distance(origin, position), 0, radius - 1);
                    var lowerIndex = (int) Mathf.Floor(distance);
                    var upperIndex = (int) Mathf.Ceil(distance);

                    // Since we're approximating circle positions, we have to lerp colours to increase the accuracy of the gradient fields
                    output[x][y] = Color.Lerp(colorLine[lowerIndex], colorLine[upperIndex], distance - lowerIndex);
                }
            }

            return output;
        }

        /// <summary>
        /// The easing curve reshapes the lerp position, so stops are no longer spaced evenly in
        /// colour.
        /// </summary>
        public static Color[] GetEasedLinearGradient(int size, Color colorFrom, Color colorTo, EasingFunction.Ease ease)
        {
            var pixels = new Color[size];
            var function = EasingFunction.GetEasingFunction(ease);
            var division = size > 1 ? 1f / (size - 1) : 0;
            for (var i = 0; i < size; i++)
            {
                pixels[i] = Color.Lerp(colorFrom, colorTo, function(0, 1, i * division));
            }

            return pixels;
        }

        // 3. A linear function uses this information to determine the color at an intermediate point between two specified stop data values.
        // 3.1 The function finds the two stop elements between which the desired color value lies, and linearly interpolates the color values and opacity values between them.
        public static Color GetLinearGradientColor(Color[] colors, float[] locations, float t)
        {
            var length = colors.Length;

            var i = 0;
            while (i < length && t > locations[i]) i++;
            if (i == 0) return colors[0];
            if (i < length)
            {
                // Equal neighbouring locations make InverseLerp return 0, giving a hard step to
                // colors[i - 1].
                var lerpT = Mathf.InverseLerp(locations[i - 1], locations[i], t);
                return Color.Lerp(colors[i - 1], colors[i], lerpT);
            }
            else return colors[length - 1];
        }

        /// <summary>
        /// Returns n evenly spaced stops from 0 to 1. For example, n 3 gives 0, 0.5, 1. When n is 1
        /// the last write leaves 1, and when n is 0 the method throws.
        /// </summary>
        public static float[] GetUniformGradientLocations(int n)
        {
            // Assume that all locations are uniform to start with since gradients are easy to set in image editors
            var uniform = new float[n];
            uniform[0] = 0;

            for (var i = 1; i < n - 1; i++)
            {
                uniform[i] = (float)i / (n - 1);
            }

            uniform[n - 1] = 1;
            return uniform;
        }
    }
}
