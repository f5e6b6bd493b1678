/*
 * Draws route elevation profiles into readable textures. NormalizeGeometry turns the geometry into
 * one value per pixel column. Each column is built with the fill gradient at indices below the
 * line and transparency from the line's offset to the column's end, plus an antialiased band that
 * widens with local slope. The columns are then flattened into SetPixels. CreateProfileTexture
 * takes colours from an IColorProvider, calling its InitTexture before any per-column query, while
 * the progress-only variant colours just a fading band that ends at the progress column.
 * CheckForIssues gates both, and ImmitateTransparentColumns blanks columns that another texture
 * leaves transparent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Workout.Model;
using Sydenor.UI.Common;
using PeldaRia.Logging;
using PeldaRia.Utils.Drawing;
using UnityEngine;

namespace Sydenor.UI.Route.Tiles.Utils
{
    public static class TileRouteProfileGenerator
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        public static void CreateProfileTexture(Texture2D texture, int lineThickness,
            IReadOnlyList<RouteGeometryPointData> geometry, int ascendedMeters, IColorProvider coloringProvider)
        {
            // A true result means a problem was found. The texture is then left unchanged, except
            // when the geometry has fewer than two points, where the check has already cleared it.
            if (CheckForIssues(texture, geometry, coloringProvider, true, out string issue))
            {
                Log.Warn("Profile texture generation failed: " + issue);
                return;
            }

            int width = texture.width;
            int height = texture.height;

            // Must run before the column loop, since providers size their per-column arrays and
            // gradients from the texture here.
            coloringProvider.InitTexture(texture);

            float[] normalizedValues =
                Backend.Route.RouteUtils.NormalizeGeometry(geometry, width,
                    ascendedMeters);

            // ### Generate data
            Color[] clearLineGradient = new Color[height];
            // Source of the transparent pixels copied over each column from the line's offset to
            // its end.
            Array.Fill(clearLineGradient, Color.clear);

            Color[][] columnColors = new Color[width][];

            for (int i = 0; i < width; i++)
            {
                Color lineColor = coloringProvider.GetLineColor(i);
                Color[] columnGradient = coloringProvider.GetColumnGradient(i);

                columnColors[i] = new Color[height];
                // Copied rather than referenced because providers may return the same gradient
                // array for many columns, and the steps below overwrite entries in place.
                Array.Copy(columnGradient, columnColors[i], height);

                float offsetFromBorders =
                    lineThickness * 1.5f; // to avoid cutting the line on top and bottom edges
                // Maps the normalized value into the height minus a margin of 1.5 line
                // thicknesses, split evenly between both ends. With lineThickness 4 and height
                // 100, a value of 0 lands at 3, 0.5 at 50 and 1 at 97.
                float preciseOffset = (normalizedValues[i] * (height - offsetFromBorders)) +
                                      (offsetFromBorders / 2);
                int offset = Mathf.RoundToInt(preciseOffset);
                // Entries from offset to the end of the column become transparent, so only lower
                // indices keep the provider's gradient.
                Array.ConstrainedCopy(clearLineGradient, 0, columnColors[i], offset, height - offset);

                // calculate how much is each pixel sticking out of the "line to be" - based on derivation
                float extendHalf = (float)lineThickness / 2;
                // Scales the half-thickness by the slope factor so the band spans more pixels
                // where neighbouring columns differ in height; a flat stretch gives a factor of 1.
                extendHalf *= GetThicknessCompensation(normalizedValues, i, height);

                // because the line is wider than that, we need to create antialiasing
                float lineTop = preciseOffset - extendHalf;
                float lineBottom = preciseOffset + extendHalf;

                // fade values outside the "rect"
                for (int position = Mathf.Clamp(Mathf.FloorToInt(lineTop), 0, height - 1);
                     position <=
                     Mathf.Clamp(Mathf.CeilToInt(lineBottom), 0, height - 1);
                     position++)
                {
                    Color col;

                    // The loop covers every pixel the band touches, clamped to the column. A pixel
                    // partly outside the band blends toward the existing colour by its distance:
                    // with lineTop 47.3, pixel 47 gets t = 0.3, so 70% line colour. Pixels fully
                    // inside take the line colour.
                    if (position < lineTop)
                    {
                        col = Color.Lerp(lineColor, columnColors[i][position], lineTop - position);
                    }
                    else if (position > lineBottom)
                    {
                        col = Color.Lerp(lineColor, columnColors[i][position], position - lineBottom);
                    }
                    else
                    {
                        col = lineColor;
                    }

                    columnColors[i][position] = col;
                }
            }

            // Clamp stops sampling from wrapping the first and last columns into each other at the
            // edges.
            texture.wrapMode = TextureWrapMode.Clamp;
            // Columns are stored as per-x arrays, so they are flattened before SetPixels.
            texture.SetPixels(GeneratorUtils.FlattenColumnMajor(columnColors));
            // Apply updates mipmaps and keeps the texture readable, which CheckForIssues requires
            // for any later redraw.
            texture.Apply(true, false);
        }

        /// <summary>
        /// Draws the same profile shape but colours only a band of columns ending at the progress
        /// column, fading in from transparent. Every other column, its line included, stays fully
        /// transparent.
        /// </summary>
        public static void CreateProfileTextureProgressOnly(Texture2D texture, int lineThickness,
            IReadOnlyList<RouteGeometryPointData> geometry, int ascendedMeters, Color color, float progress)
        {
            if (CheckForIssues(texture, geometry, null, false, out string issue))
            {
                Log.Warn("Profile texture generation failed: " + issue);
                return;
            }

            int width = texture.width;
            int height = texture.height;
            // Progress is a fraction of the width: 0.3 on a 1000-wide texture puts the progress
            // column at 300.
            int progressIndex = Mathf.RoundToInt(width * progress);
            // The band is 40% of the width, kept between 100 and 500 columns and then cut at
            // column 0. Width 1000 at progress 0.3 asks for 400, starts at max(300 - 400, 0) = 0
            // and so ends up 300 wide.
            int gradientWidth = Mathf.Clamp(Mathf.RoundToInt(width * 0.4f), 100, 500);
            int startingProgressIndex = Mathf.Max(progressIndex - gradientWidth, 0);
            gradientWidth = progressIndex - startingProgressIndex;

            var normalizedValues =
                Backend.Route.RouteUtils.NormalizeGeometry(geometry, width,
                    ascendedMeters);

            // ### Generate data
            // column backgrounds
            var background =
                Graphics2DUtils.CreateLinearGradientPixels(height, new[]
                {
                    Common.Consts.Colors.Clear,
                    Common.Consts.Colors.Clear,
                });
            // Holds one colour per band column, running from Clear to the requested colour; it
            // supplies both the line colour and the base of each column's fill.
            var progressGradient =
                Graphics2DUtils.CreateLinearGradientPixels(gradientWidth, new[]
                {
                    Common.Consts.Colors.Clear,
                    color
                });

            // Each band column's fill is a vertical gradient from a fully transparent copy of its
            // band colour to the same colour with alpha capped at 0.5, so the fill never exceeds
            // half opacity.
            var gradients = new Color[gradientWidth][];
            for (var i = 0; i < gradientWidth; i++)
            {
                var col = progressGradient[i];
                col.a = 0;

                var maxCol = progressGradient[i];
                maxCol.a = Mathf.Min(maxCol.a, 0.5f);

                gradients[i] = Graphics2DUtils.CreateLinearGradientPixels(height, new[]
                {
                    col,
                    maxCol
                });
            }

            // all colums
            Color[] clearLineGradient = new Color[height];
            Array.Fill(clearLineGradient, Color.clear);

            Color[][] columnColors = new Color[width][];

            for (int i = 0; i < width; i++)
            {
                Color lineColor;
                Color[] columnGradient;
                
                // Columns inside the band index its arrays by distance from the band start; all
                // others use a clear line and the clear background.
                if (i >= startingProgressIndex && i < progressIndex)
                {
                    lineColor = progressGradient[i - startingProgressIndex];
                    columnGradient = gradients[i - startingProgressIndex];
                }
                else
                {
                    lineColor = Common.Consts.Colors.Clear;
                    columnGradient = background;
                }

                columnColors[i] = new Color[height];
                Array.Copy(columnGradient, columnColors[i], height);

                float offsetFromBorders =
                    lineThickness * 1.5f; // to avoid cutting the line on top and bottom edges
                float preciseOffset = (normalizedValues[i] * (height - offsetFromBorders)) +
                                      (offsetFromBorders / 2);
                int offset = Mathf.RoundToInt(preciseOffset);
                Array.ConstrainedCopy(clearLineGradient, 0, columnColors[i], offset, height - offset);

                // calculate how much is each pixel sticking out of the "line to be" - based on derivation
                float extendHalf = (float)lineThickness / 2;
                extendHalf *= GetThicknessCompensation(normalizedValues, i, height);

                // because the line is wider than that, we need to create antialiasing
                float lineTop = preciseOffset - extendHalf;
                float lineBottom = preciseOffset + extendHalf;

                // fade values outside the "rect"
                for (int position = Mathf.Clamp(Mathf.FloorToInt(lineTop), 0, height - 1);
                     position <=
                     Mathf.Clamp(Mathf.CeilToInt(lineBottom), 0, height - 1);
                     position++)
                {
                    Color col;

                    if (position < lineTop)
                    {
                        col = Color.Lerp(lineColor, columnColors[i][position], lineTop - position);
                    }
                    else if (position > lineBottom)
                    {
                        col = Color.Lerp(lineColor, columnColors[i][position], position - lineBottom);
                    }
                    else
                    {
                        col = lineColor;
                    }

                    columnColors[i][position] = col;
                }
            }

            texture.wrapMode = TextureWrapMode.Clamp;
            texture.SetPixels(GeneratorUtils.FlattenColumnMajor(columnColors));
            texture.Apply(true, false);
        }

        /// <summary>
        /// For each column of texture, makes the whole column transparent when source's pixel at
        /// row 0 of that column has zero alpha; other columns are left as they are.
        /// </summary>
        public static void ImmitateTransparentColumns(Texture2D texture, Texture2D source)
        {
            // Only the widths are compared; clearing uses texture's own height.
            if (texture == null || source == null || texture.width != source.width || texture.width < 2)
            {
                Log.Warn("Textures are not valid");
                return;
            }

            var transparent = new Color32(0, 0, 0, 0);
            var colors = texture.GetPixels32();

            for (int i = 0; i < texture.width; i++)
            {
                if (source.GetPixel(i, 0).a > 0)
                    continue;

                for (int j = 0; j < texture.height; j++)
                {
                    // GetPixels32 returns rows one after another, so pixel (i, j) sits at j *
                    // width + i.
                    colors[j * texture.width + i] = transparent;
                }
            }

            texture.SetPixels32(colors);
            texture.Apply(true, false);
        }

        /// <summary>
        /// Returns true with a message on the first problem found. The order means null is rejected
        /// before any member access, and a missing provider before IsOk is called.
        /// </summary>
        private static bool CheckForIssues(Texture2D texture, IReadOnlyList<RouteGeometryPointData> geometry,
            IColorProvider coloringProvider, bool checkColorProvider, out string issue)
        {
            if (texture == null)
            {
                issue = "texture is null";
                return true;
            }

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

            if (checkColorProvider && coloringProvider == null)
            {
                issue = "no coloring provider provided";
                return true;
            }

            // WorkoutColorProvider reports false here when its summed duration is not positive, so
            // CreateProfileTexture returns before calling its InitTexture.
            if (checkColorProvider && !coloringProvider.IsOk())
            {
                issue = $"coloring provider [{coloringProvider.GetType().Name}] is in invalid state";
                return true;
            }

            // Too-short geometry is the only failure that changes the texture: it is filled with
            // transparent pixels and applied, so no earlier profile stays visible.
            if (geometry == null || geometry.Count <= 1)
            {
                issue = "geometry " + (geometry == null ? "is null" : "contains less than 2 points");

                // clear texture
                Color32[] pixels = new Color32[texture.width * texture.height];
                Array.Fill(pixels, new Color32(0, 0, 0, 0));
                texture.SetPixels32(pixels);
                texture.Apply(true, false);
                return true;
            }

            issue = null;
            return false;
        }

        /// <summary>
        /// Emphasises the effect of slope for precise antialiasing
        /// </summary>
        private static float GetThicknessCompensation(float[] values, int index, int height)
        {
            // we want to know the thickness close to the diagonal line
            // so we measure the approximate density in that place

            float current = height * values[index];
            // Averages the lengths of the segments to the previous and next columns, each one
            // pixel wide and as tall as the height difference. With height 100 and values 0.40,
            // 0.43, 0.43, the previous length is sqrt(1 + 9) ≈ 3.16 and the next is 1, giving a
            // factor of about 2.08. Clamped indices make edge columns compare with themselves on
            // one side.
            float previous = height * values[Mathf.Clamp(index - 1, 0, values.Length - 1)];
            float previousDiff = Math.Abs(current - previous);
            float next = height * values[Mathf.Clamp(index + 1, 0, values.Length - 1)];
            float nextDiff = Math.Abs(next - current);
            float previousLength = (float)Math.Sqrt(1 + previousDiff * previousDiff);
            float nextLength = (float)Math.Sqrt(1 + nextDiff * nextDiff);
            return (previousLength + nextLength) / 2;
        }

        /// <summary>
        /// Colours columns left of round(width × progress) with color1 and the rest with color2.
        /// Each uses a fill gradient of the same RGB running between alpha 0 and 0.5. Width 200 at
        /// progress 0.25 switches at column 50; the default progress of 0 gives every column
        /// color2.
        /// </summary>
        public class DefaultColorProvider : IColorProvider
        {
            private Color color1;
            private Color color2;
            private Color gradientTopColor1, gradientBottomColor1;
            private Color gradientTopColor2, gradientBottomColor2;
            private float progress;

            private int width;
            private int height;

            private float colorChange;
            private Color[] gradient1;
            private Color[] gradient2;

            public DefaultColorProvider(Color color1, Color color2, float progress = 0)
            {
                this.color1 = color1;
                this.color2 = color2;
                this.gradientTopColor1 = new Color(color1.r, color1.g, color1.b, 0.5f);
                this.gradientBottomColor1 = new Color(color1.r, color1.g, color1.b, 0);
                this.gradientTopColor2 = new Color(color2.r, color2.g, color2.b, 0.5f);
                this.gradientBottomColor2 = new Color(color2.r, color2.g, color2.b, 0f);
                this.progress = progress;
            }

            public void InitTexture(Texture2D texture)
            {
                width = texture.width;
                height = texture.height;

                colorChange = Mathf.RoundToInt(width * progress);

                gradient1 = Graphics2DUtils.CreateLinearGradientPixels(height, new[]
                {
                    gradientBottomColor1,
                    gradientTopColor1
                });
                gradient2 = Graphics2DUtils.CreateLinearGradientPixels(height, new[]
                {
                    gradientBottomColor2,
                    gradientTopColor2
                });
            }

            public Color GetLineColor(int x)
            {
                return x < colorChange ? color1 : color2;
            }

            public Color[] GetColumnGradient(int x)
            {
                return x < colorChange ? gradient1 : gradient2;
            }

            public bool IsOk()
            {
                return true;
            }
        }

        /// <summary>
        /// Colours each column by the power zone of the workout segment covering that share of the
        /// total duration, with one cached fill gradient per zone colour.
        /// </summary>
        public class WorkoutColorProvider : IColorProvider
        {
            private IReadOnlyList<WorkoutSegment> workoutSegments;
            private float userFtp;
            private float userWeight;
            private int width;
            private int height;

            private float workoutDuration;
            private Color[] columnColors;
            private Dictionary<Color, Color[]> gradients;

            public WorkoutColorProvider(IReadOnlyList<WorkoutSegment> segments, float ftp, float weight)
            {
                workoutSegments = segments;
                // The sum is 0 for a null or empty segment list, which makes IsOk report false.
                workoutDuration = segments?.Select(x => x.Duration).DefaultIfEmpty().Sum() ?? 0;
                userFtp = ftp;
                userWeight = weight;
            }

            public void InitTexture(Texture2D texture)
            {
                // Width and height must be set before LoadZoneInfo runs, since new gradients are
                // built with the current height.
                width = texture.width;
                height = texture.height;

                columnColors = new Color[width];
                gradients = new Dictionary<Color, Color[]>();

                // Walks the segments once, comparing each column's fraction with cumulative end
                // fractions. Durations 60 and 40 on a 10-wide texture give the first zone to
                // columns 0–6, because 0.6 is not past 0.6, and the second to columns 7–9. When
                // segments run out, the remaining columns keep the last zone.
                var enumerator = workoutSegments.GetEnumerator();
                enumerator.MoveNext();

                var segment = enumerator.Current;
                var zone = LoadZoneInfo(segment.PrimaryValue, segment.PrimaryType);
                var length = segment.Duration;
                var lengthOffset = length / workoutDuration;

                for (int i = 0; i < width; i++)
                {
                    float offset = (float)i / width;
                    while (offset > lengthOffset)
                    {
                        if (enumerator.MoveNext())
                        {
                            segment = enumerator.Current;
                            zone = LoadZoneInfo(segment.PrimaryValue, segment.PrimaryType);

                            length += segment.Duration;
                            lengthOffset = length / workoutDuration;
                        }
                        else
                        {
                            break;
                        }
                    }

                    columnColors[i] = zone.Color;
                }
            }

            private FtpZoneInfo LoadZoneInfo(float value, SegmentType type)
            {
                var zone = FtpZoneInfo.GetSegmentZone(value, userFtp, userWeight, type);

                // Gradients are keyed by zone colour, so segments in the same zone share one
                // array; the dictionary is rebuilt on every InitTexture.
                if (!gradients.ContainsKey(zone.Color))
                {
                    Color topColor = new Color(zone.Color.r, zone.Color.g, zone.Color.b, 0.5f);
                    Color bottomColor = new Color(zone.Color.r, zone.Color.g, zone.Color.b, 0f);

                    gradients[zone.Color] = Graphics2DUtils.CreateLinearGradientPixels(height, new[]
                    {
                        bottomColor,
                        topColor
                    });
                }

                return zone;
            }

            public Color GetLineColor(int x)
            {
                return columnColors[x];
            }

            public Color[] GetColumnGradient(int x)
            {
                // Valid only after InitTexture, and only for x below the texture width it was
                // given.
                return gradients[columnColors[x]];
            }

            public bool IsOk()
            {
                return workoutDuration > 0;
            }
        }

        /// <summary>
        /// CreateProfileTexture checks IsOk first, calls InitTexture once with the target texture,
        /// then queries GetLineColor and GetColumnGradient for each column. Gradients must hold at
        /// least height entries because the caller copies that many.
        /// </summary>
        public interface IColorProvider
        {
            public Color[] GetColumnGradient(int x);
            public Color GetLineColor(int x);
            public void InitTexture(Texture2D texture);
            public bool IsOk();
        }
    }
}
