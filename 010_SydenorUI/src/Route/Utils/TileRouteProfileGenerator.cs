/*
 * Renders a route's elevation profile into a readable Texture2D one pixel column at a time.
 * Geometry is normalized to one value per column. Each column is first filled from a color source,
 * then cleared from the line's row to the end of the column. Finally an antialiased line is drawn,
 * thickened where neighbouring columns differ. Columns are built separately and flattened row by
 * row for SetPixels. Full coloring comes from an IColorProvider whose InitTexture must run before
 * any per-column query, while the progress-only variant colors just a fading stretch ending at the
 * progress column.
 */
using NLog;
using PeldaRia.Logging;
using PeldaRia.Utils.Drawing;
using System;
using System.Collections.Generic;
using UnityEngine;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.Model;
using Sydenor.UI.Common.Consts;

namespace Sydenor.UI.Route.Utils
{
    public static class TileRouteProfileGenerator
    {
        // ReSharper disable once InconsistentNaming
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Splits the texture at one column derived from progress: columns before it get color1 for
        /// the line and fill, all others color2. Each fill runs between a fully transparent and a
        /// half-alpha version of its color.
        /// </summary>
        public class DefaultColorProvider : IColorProvider
        {
            private readonly Color color1;
            private readonly Color color2;
            private readonly Color gradientTopColor1;
            private readonly Color gradientBottomColor1;
            private readonly Color gradientTopColor2;
            private readonly Color gradientBottomColor2;
            private readonly float progress;
            /// <summary>
            /// Set only by InitTexture; before that call colorChange is 0, so every column maps to
            /// color2 and the gradients are still null.
            /// </summary>
            private int width;
            private int height;
            private float colorChange;
            private Color[] gradient1;
            private Color[] gradient2;

            public DefaultColorProvider(Color color1, Color color2, float progress = 0)
            {
                this.color1 = color1;
                this.color2 = color2;
                gradientTopColor1 = new Color(color1.r, color1.g, color1.b, 0.5f);
                gradientBottomColor1 = new Color(color1.r, color1.g, color1.b, 0f);
                gradientTopColor2 = new Color(color2.r, color2.g, color2.b, 0.5f);
                gradientBottomColor2 = new Color(color2.r, color2.g, color2.b, 0f);
                this.progress = progress;
            }

            public void InitTexture(Texture2D texture)
            {
                width = texture.width;
                height = texture.height;
                // Example: width 400 and progress 0.25 give colorChange 100, so columns 0–99 use
                // color1. Progress 0, the default, gives color2 everywhere, and progress 1 gives
                // color1 everywhere.
                colorChange = Mathf.RoundToInt(width * progress);
                // Built with exactly the texture height, because CreateProfileTexture copies
                // height entries from the returned array into each column.
                gradient1 = Graphics2DUtils.CreateLinearGradientPixels(height, new []{gradientBottomColor1, gradientTopColor1});
                gradient2 = Graphics2DUtils.CreateLinearGradientPixels(height, new []{gradientBottomColor2, gradientTopColor2});
            }

            public Color GetLineColor(int x)
            {
                if (x < colorChange)
                {
                    return color1;
                }
                return color2;
            }

            public Color[] GetColumnGradient(int x)
            {
                if (x < colorChange)
                {
                    return gradient1;
                }
                return gradient2;
            }

            /// <summary>
            /// Always reports a valid state, so CheckForIssues never rejects this provider.
            /// </summary>
            public bool IsOk()
            {
                return true;
            }
        }

        /// <summary>
        /// CreateProfileTexture checks IsOk, calls InitTexture once, then asks for the line color
        /// and column fill of each x from 0 to width - 1. Each returned fill array must hold at
        /// least texture-height entries, since that many are copied.
        /// </summary>
        public interface IColorProvider
        {
            Color[] GetColumnGradient(int x);
            Color GetLineColor(int x);
            void InitTexture(Texture2D texture);
            bool IsOk();
        }

        public static void CreateProfileTexture(
            Texture2D texture,
            int lineThickness,
            IReadOnlyList<RouteGeometryPointData> geometry,
            int ascendedMeters,
            IColorProvider coloringProvider)
        {
            // When a check fails nothing is drawn. Only a missing or too-short geometry also
            // clears the texture, which CheckForIssues does before returning.
            if (CheckForIssues(texture, geometry, coloringProvider, true, out var issue))
            {
                Log.Warn("Profile texture generation failed: " + issue);
                return;
            }
            var width = texture.width;
            var height = texture.height;

            // invoke coloring management first
            coloringProvider.InitTexture(texture);

            // normalize geometry distances and speeds so the total distance matches the width of the texture
            var normalized = RouteUtils.NormalizeGeometry(geometry, width, ascendedMeters);

            // prepare all colors for top to bottom
            var empty = new Color[height];
            // Fully transparent column, copied over the part of each column from the line's row
            // onward.
            Array.Fill(empty, Color.clear);
            // texture is rotated
            var columns = new Color[width][];

            for (var x = 0; x < width; x++)
            {
                // optimize for not calling provider multiple times
                var lineColor = coloringProvider.GetLineColor(x);
                // The returned array is only copied from, never written, so a provider can hand
                // the same shared array to many columns.
                var sourceColors = coloringProvider.GetColumnGradient(x);

                // copy source colors
                columns[x] = new Color[height];
                Array.Copy(sourceColors, columns[x], height);

                // Reserves 1.5 × thickness of vertical room, half at each end, so a line at the
                // extremes is not cut off. Example: height 100 and thickness 4 give correction 6,
                // so normalized 0 maps to row 3 and normalized 1 to row 97.
                var targetOffsetCorrection = lineThickness * (1.5f);

                var targetOffset = normalized[x] * (height - targetOffsetCorrection) + targetOffsetCorrection / 2;
                // fill in what's beneath the projected line
                var start = Mathf.RoundToInt(targetOffset);
                // Clears rows from start through height - 1, leaving the fill only on the rows
                // before the line.
                Array.ConstrainedCopy(empty, 0, columns[x], start, height - start);

                // draw a little gradient
                var delta = lineThickness / 2f;
                
                // compensate offset based on surrounding differences (mitigates height glitch between two segments)
                delta *= GetThicknessCompensation(normalized, x, height);
                
                var lineStart = targetOffset - delta;
                var end = targetOffset + delta;
                // Visits the rows covering lineStart through end, plus one partly covered row on
                // each side, clamped into the texture. Inner rows take the full line color. Edge
                // rows blend toward the existing pixel by their fractional distance. Example: with
                // lineStart 10.3, row 10 gets Lerp(line, existing, 0.3), which is 70% line color.
                for (var i = Mathf.Clamp(Mathf.FloorToInt(lineStart), 0, height - 1); i <= Mathf.Clamp(Mathf.CeilToInt(end), 0, height - 1); i++)
                {
                    Color blended;
                    if (i < lineStart)
                    {                        
                        blended = Color.Lerp(lineColor, columns[x][i], lineStart - i);
                    }
                    else if (i > end)
                    {
                        blended = Color.Lerp(lineColor, columns[x][i], i - end);
                    }
                    else
                    {
                        blended = lineColor;
                    }

                    columns[x][i] = blended;
                }
            }
            // Clamp keeps sampling at the edges from wrapping around to the opposite side of the
            // profile.
            texture.wrapMode = TextureWrapMode.Clamp;
            // SetPixels expects row order, so the column arrays are flattened first; Apply then
            // uploads the pixels.
            texture.SetPixels(FlattenColumnMajor(columns));
            texture.Apply();
        }

        /// <summary>
        /// Draws line and fill only in a stretch of columns ending just before the progress column,
        /// fading in toward it; all other columns stay transparent. The line itself is still
        /// positioned per column exactly as in CreateProfileTexture.
        /// </summary>
        public static void CreateProfileTextureProgressOnly(
            Texture2D texture,
            int lineThickness,
            IReadOnlyList<RouteGeometryPointData> geometry,
            int ascendedMeters,
            Color color,
            float progress)
        {
            // Passes no provider and disables the provider check, so only the texture and geometry
            // are validated.
            if (CheckForIssues(texture, geometry, null, false, out var issue))
            {
                Log.Warn("Profile texture generation failed: " + issue);
                return;
            }
            var width = texture.width;
            var height = texture.height;
            
            var colorChange = Mathf.RoundToInt(width * progress);
            // The stretch is 40% of the width, kept between 100 and 500 pixels. Example: width
            // 1000 and progress 0.6 give colorChange 600, width 400 and start 200. Width 300 and
            // progress 0.2 give colorChange 60, a clamped width of 120, start max(-60, 0) = 0, and
            // a final width of 60.
            var gradientWidth = Mathf.Clamp(Mathf.RoundToInt(width * 0.4f), 100, 500);
            var gradientStart = Mathf.Max(colorChange - gradientWidth, 0);
            // Recomputed so the stretch ends exactly at colorChange even after being cut at column
            // 0. Progress 0 makes it zero, leaving no colored column.
            gradientWidth = colorChange - gradientStart;

            // normalize geometry distances and speeds so the total distance matches the width of the map
            var normalized = RouteUtils.NormalizeGeometry(geometry, width, ascendedMeters);

            // prepare gradients
            var gradient1 = Graphics2DUtils.CreateLinearGradientPixels(height, new []{Colors.Clear, Colors.Clear});
            // One line color per stretch column, running from Colors.Clear to the requested color.
            var gradient2 = Graphics2DUtils.CreateLinearGradientPixels(gradientWidth, new []{(Colors.Clear), color});
            var gradient3 = new Color[gradientWidth][];
            // For each stretch column, builds a vertical fill between a transparent copy of that
            // column's line color and the same color with alpha capped at 0.5.
            for (var i = 0; i < gradientWidth; i++)
            {
                var end = gradient2[i];
                end.a = 0;
                var mid = gradient2[i];
                mid.a = Mathf.Min(mid.a, 0.5f);
                gradient3[i] = Graphics2DUtils.CreateLinearGradientPixels(height, new []{end, mid});
            }

            // prepare all colors for top to bottom
            var empty = new Color[height];
            Array.Fill(empty, Color.clear);
            // texture is rotated
            var columns = new Color[width][];

            for (var x = 0; x < width; x++)
            {
                Color lineColor;
                Color[] sourceColors;
                // Inside the stretch, x - gradientStart lies in 0 to gradientWidth - 1, matching
                // the indices of both per-stretch arrays.
                if (x >= gradientStart && x < colorChange)
                {
                    lineColor = gradient2[x - gradientStart];
                    sourceColors = gradient3[x - gradientStart];
                }
                else
                {
                    lineColor = Colors.Clear;
                    sourceColors = gradient1;
                }

                // copy source colors
                columns[x] = new Color[height];
                Array.Copy(sourceColors, columns[x], height);

                var targetOffsetCorrection = lineThickness * (1.5f);

                var targetOffset = normalized[x] * (height - targetOffsetCorrection) + targetOffsetCorrection / 2;
                // fill in what's beneath the projected line
                var start = Mathf.RoundToInt(targetOffset);
                Array.ConstrainedCopy(empty, 0, columns[x], start, height - start);

                // draw a little gradient
                var delta = lineThickness / 2f;
                
                // compensate offset based on surrounding differences (mitigates height glitch between two segments)
                delta *= GetThicknessCompensation(normalized, x, height);
                
                var lineStart = targetOffset - delta;
                var end = targetOffset + delta;
                for (var i = Mathf.Clamp(Mathf.FloorToInt(lineStart), 0, height - 1); i <= Mathf.Clamp(Mathf.CeilToInt(end), 0, height - 1); i++)
                {
                    Color blended;
                    if (i < lineStart)
                    {                        
                        blended = Color.Lerp(lineColor, columns[x][i], lineStart - i);
                    }
                    else if (i > end)
                    {
                        blended = Color.Lerp(lineColor, columns[x][i], i - end);
                    }
                    else
                    {
                        blended = lineColor;
                    }

                    columns[x][i] = blended;
                }
            }

            texture.wrapMode = TextureWrapMode.Clamp;
            texture.SetPixels(FlattenColumnMajor(columns));
            texture.Apply();
        }

        /// <summary>
        /// Fixes issue with slope profile generation at one specific point (at the edges of graph), where musn't be any gap in the projected column,
        /// (no line between down and premium both have value of 0) a transparent line is overlaid over it to prevent clashes with the background texture.
        /// </summary>
        /// <param name="texture">Texture with already created profile</param>
        /// <param name="source">Texture source without the line (opaque background)</param>
        public static void ImmitateTransparentColumns(Texture2D texture, Texture2D source)
        {
            // Widths must match and be at least 2; heights are not compared, and the target
            // texture's height drives the inner loop.
            if (texture == null || source == null || texture.width != source.width || texture.width < 2)
            {
                Log.Warn("Textures are not valid");
                return;
            }
            var empty = new Color32(0, 0, 0, 0);
            var pixels = texture.GetPixels32();
            for (var x = 0; x < texture.width; x++)
            {
                // Reads only the source's bottom row (y = 0). A column with any alpha there keeps
                // its profile pixels.
                if (source.GetPixel(x, 0).a > 0)
                {
                    continue;
                }
                for (var j = 0; j < texture.height; j++)
                {
                    // GetPixels32 is ordered row by row, so j * width + x addresses column x in
                    // row j, and the whole column is cleared.
                    pixels[j * texture.width + x] = empty;
                }
            }
            texture.SetPixels32(pixels);
            texture.Apply();
        }
        
        /// <summary>
        /// Returns true with a message at the first failing check, in this order: null texture,
        /// unreadable texture, size under 2×2, provider null or not OK (only when requested), and
        /// geometry null or under two points. The geometry failure is the only one that also writes
        /// to the texture.
        /// </summary>
        private static bool CheckForIssues(
            Texture2D texture,
            IReadOnlyList<RouteGeometryPointData> geometry,
            IColorProvider coloringProvider,
            bool checkColorProvider,
            out string issue)
        {
            if (texture == null)
            {
                issue = "texture is null";
                return true;
            }
            // SetPixels and GetPixels work only on CPU-readable textures.
            if (!texture.isReadable)
            {
                issue = "texture is not readable";
                return true;
            }
            if (texture.width < 2 || texture.height < 2)
            {
                issue = "texture is too small";
                return true;
            }
            if (checkColorProvider)
            {
                if (coloringProvider == null)
                {
                    issue = "no coloring provider provided";
                    return true;
                }
                if (!coloringProvider.IsOk())
                {
                    issue = "coloring provider [" + coloringProvider.GetType().Name + "] is in invalid state";
                    return true;
                }
            }
            if (geometry == null || geometry.Count <= 1)
            {
                issue = "geometry " + (geometry == null ? "is null" : "contains less than 2 points");
                
                // Fills the whole texture with transparent pixels, so it shows nothing rather than
                // earlier content.
                var empty = new Color32[texture.width * texture.height];
                Array.Fill(empty, new Color32(0, 0, 0, 0));
                texture.SetPixels32(empty);
                texture.Apply();
                
                return true;
            }

            issue = null;
            return false;
        }

        /// <summary>
        /// Compensates different height in neighboring points, which would otherwise create gaps in the projected profile graph
        /// </summary>
        private static float GetThicknessCompensation(float[] values, int index, int height)
        {
            var current = height * values[index];
            var previous = height * values[Mathf.Clamp(index - 1, 0, values.Length - 1)];
            var next = height * values[Mathf.Clamp(index + 1, 0, values.Length - 1)];

            var previousDiff = Math.Abs(current - previous);
            var nextDiff = Math.Abs(next - current);

            var a = (float) Math.Sqrt(1 + previousDiff * previousDiff);
            var b = (float) Math.Sqrt(1 + nextDiff * nextDiff);
            return (a + b) / 2;
        }

        /// <summary>
        /// Takes each column and flattens the columns into a single array ordered row by row
        /// </summary>
        /// <param name="columns">2D array  of [Width x Height] colors</param>
        /// <returns>Array of colors with length == Width * Height</returns>
        private static Color[] FlattenColumnMajor(Color[][] columns)
        {
            // Height comes from the first column, so every column must share that length. The
            // callers pass at least two columns after CheckForIssues.
            var height = columns[0].Length;
            var width = columns.Length;
            var result = new Color[height * width];
            for (var i = 0; i < height; i++)
            {
                for (var j = 0; j < width; j++)
                {
                    // Example: two columns of three rows become c0r0, c1r0, c0r1, c1r1, c0r2,
                    // c1r2.
                    result[i * width + j] = columns[j][i];
                }
            }
            return result;
        }
    }
}
