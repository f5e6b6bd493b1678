/*
 * Static helpers that turn route elevation data into UI Toolkit profile graphics.
 * PrepareRouteProfileSamples resamples route geometry at even distances into altitude, slope
 * color, segment color and segment index. GetRouteCanvasMapping picks the distance and altitude
 * window that fits a canvas. The Draw methods take RouteDrawData points already in content-rect
 * pixels, with Y growing downward. They emit either raw gradient meshes through
 * MeshGenerationContext.Allocate or filled Painter2D polygons, so they run inside a visual-content
 * generation callback.
 */
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Route.Model;
using PeldaRia.Maths;
using PeldaRia.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Graph
{
    public static class RouteGraphPainter
    {
        /// <summary>
        /// Fixed opaque colors for the three route segment types, returned by GetRouteSegmentColor.
        /// </summary>
        private static readonly Color RouteSegmentClimbColor = new Color32(234, 19, 33, 255);
        private static readonly Color RouteSegmentSprintColor = new Color32(105, 210, 0, 255);
        private static readonly Color RouteSegmentRollingColor = new Color32(255, 153, 0, 255);

        /// <summary>
        /// Slope is rise over run, so a 30 m gain over 1000 m gives 0.03. With zero distance the
        /// division yields infinity or NaN; both fail every threshold test and take the steepest
        /// color.
        /// </summary>
        public static Color RouteSlopeColor(double altitudeLeft, double altitudeRight, double distance)
        {
            return RouteSlopeColor((altitudeRight - altitudeLeft) / distance);
        }
        /// <summary>
        /// Bands use fractional slope (0.03 means 3%) with exclusive upper bounds, so exactly 0.03
        /// gets the third color. Any descent falls below 0.005 and gets the first color.
        /// </summary>
        public static Color RouteSlopeColor(double slope)
        {
            if (slope < 0.005) return new Color32(113, 230, 101, 255);
            if (slope < 0.03) return new Color32(252, 205, 0, 255);
            if (slope < 0.06) return new Color32(247, 141, 24, 255);
            if (slope < 0.09) return new Color32(240, 76, 44, 255);
            if (slope < 0.12) return new Color32(224, 28, 54, 255);

            return new Color32(175, 0, 73, 255);
        }
        /// <summary>
        /// A null type or any value other than the three listed maps to Color.clear, so unmatched
        /// samples draw nothing visible.
        /// </summary>
        public static Color GetRouteSegmentColor(RouteSegmentType? type)
        {
            return type switch
            {
                RouteSegmentType.Climb => RouteSegmentClimbColor,
                RouteSegmentType.Sprint => RouteSegmentSprintColor,
                RouteSegmentType.Rolling => RouteSegmentRollingColor,
                _ => Color.clear
            };
        }

        /// <summary>
        /// Caps vertical exaggeration in GetRouteCanvasMapping: the altitude range is never scaled
        /// more than about five times the horizontal pixels-per-meter.
        /// </summary>
        private const float MaxRouteNormalizationFactor = 5f;
        /// <summary>
        /// Default alpha multiplier for the opaque edge of the mesh gradients; the other edge fades
        /// to alpha 0.
        /// </summary>
        private const float MeshTopOpacity = 0.42f;

        /// <summary>
        /// One profile point in element content-rect pixels, with the color used for the span that
        /// starts at it.
        /// </summary>
        public struct RouteDrawData
        {
            public float X;
            public float Y;

            public Color Color;
        }

        /// <summary>
        /// Fills the area under the profile down to the content rect's bottom edge. Each quad runs
        /// from sample i to sample i+1 and takes sample i's color throughout, so color steps at
        /// every sample. Alpha fades from meshTopOpacity at the line to zero at the bottom. Fewer
        /// than two samples draws nothing.
        /// </summary>
        public static void DrawRouteMesh(MeshGenerationContext mgc, List<RouteDrawData> samples, float meshTopOpacity = MeshTopOpacity)
        {
            Color GetSampleColor(int index, float fade = 1f)
            {
                Color c = samples[index].Color;
                return new Color(c.r, c.g, c.b, c.a * fade);
            }

            if (samples.Count < 2) return;

            Rect mgContentRect = mgc.visualElement.contentRect;

            int count = samples.Count;
            // Vertices sit in four blocks of count: quad i uses top-left i, bottom-left i+count,
            // top-right i+2*count and bottom-right i+3*count.
            Vertex[] vertices = new Vertex[count * 4];

            // nextTop/nextBottom carry the right edge of one quad forward as the left edge of the
            // next, so adjacent quads share x positions.
            var nextTop = new Vector3(samples[0].X, samples[0].Y, Vertex.nearZ);
            var nextBottom = new Vector3(samples[0].X, mgContentRect.height, Vertex.nearZ);

            for (int i = 0; i < count - 1; ++i)
            {
                Color topColor = GetSampleColor(i, meshTopOpacity);
                Color bottomColor = GetSampleColor(i, 0);

                vertices[i] = new Vertex() { position = nextTop, tint = topColor };
                vertices[i + count] = new Vertex() { position = nextBottom, tint = bottomColor };

                nextTop = new Vector3(samples[i + 1].X, samples[i + 1].Y, Vertex.nearZ);
                nextBottom = new Vector3(samples[i + 1].X, mgContentRect.height, Vertex.nearZ);

                vertices[i + count * 2] = new Vertex() { position = nextTop, tint = topColor };
                vertices[i + count * 3] = new Vertex() { position = nextBottom, tint = bottomColor };
            }

            // Two triangles per quad: (TL, BR, BL) and (TL, TR, BR). Indices are ushort, so
            // count*4 must fit in a ushort for them to address every vertex.
            ushort[] indices = new ushort[(count - 1) * 6];
            for (var i = 0; i < count - 1; ++i)
            {
                indices[(i * 6) + 0] = (ushort)(i + 0);
                indices[(i * 6) + 1] = (ushort)(i + count * 3);
                indices[(i * 6) + 2] = (ushort)(i + count * 1);

                indices[(i * 6) + 3] = (ushort)(i + 0);
                indices[(i * 6) + 4] = (ushort)(i + count * 2);
                indices[(i * 6) + 5] = (ushort)(i + count * 3);
            }

            var mwd = mgc.Allocate(vertices.Length, indices.Length);
            mwd.SetAllVertices(vertices);
            mwd.SetAllIndices(indices);
        }

        /// <summary>
        /// Mirror of DrawRouteMesh for the area above the line: quads span from y = topMargin down
        /// to the profile. They are transparent at the top and reach meshBottomOpacity at the line,
        /// giving a glow that fades upward.
        /// </summary>
        public static void DrawRouteTopHighlight(MeshGenerationContext mgc, List<RouteDrawData> samples, float topMargin = 0f, float meshBottomOpacity = MeshTopOpacity)
        {
            Color GetSampleColor(int index, float fade = 1f)
            {
                Color c = samples[index].Color;
                return new Color(c.r, c.g, c.b, c.a * fade);
            }

            if (samples.Count < 2) return;

            var mgContentRect = mgc.visualElement.contentRect;
            int count = samples.Count;
            Vertex[] vertices = new Vertex[count * 4];

            var nextTop = new Vector3(samples[0].X, topMargin, Vertex.nearZ);
            var nextBottom = new Vector3(samples[0].X, samples[0].Y, Vertex.nearZ);

            for (int i = 0; i < count - 1; ++i)
            {
                Color topColor = GetSampleColor(i, 0);
                Color bottomColor = GetSampleColor(i, meshBottomOpacity);

                vertices[i] = new Vertex() { position = nextTop, tint = topColor };
                vertices[i + count] = new Vertex() { position = nextBottom, tint = bottomColor };

                nextTop = new Vector3(samples[i + 1].X, topMargin, Vertex.nearZ);
                nextBottom = new Vector3(samples[i + 1].X, samples[i + 1].Y, Vertex.nearZ);

                vertices[i + count * 2] = new Vertex() { position = nextTop, tint = topColor };
                vertices[i + count * 3] = new Vertex() { position = nextBottom, tint = bottomColor };
            }

            ushort[] indices = new ushort[(count - 1) * 6];
            for (var i = 0; i < count - 1; ++i)
            {
                indices[(i * 6) + 0] = (ushort)(i + 0);
                indices[(i * 6) + 1] = (ushort)(i + count * 3);
                indices[(i * 6) + 2] = (ushort)(i + count * 1);

                indices[(i * 6) + 3] = (ushort)(i + 0);
                indices[(i * 6) + 4] = (ushort)(i + count * 2);
                indices[(i * 6) + 5] = (ushort)(i + count * 3);
            }

            var mwd = mgc.Allocate(vertices.Length, indices.Length);
            mwd.SetAllVertices(vertices);
            mwd.SetAllIndices(indices);
        }

        /// <summary>
        /// Like DrawRouteMesh, but each quad is inset by half the spacing at both ends, leaving a
        /// gap of spacingBetweenSamples around every sample. The top edge still slopes from sample
        /// i's Y to sample i+1's Y.
        /// </summary>
        public static void DrawSpacedRouteMesh(MeshGenerationContext mgc, List<RouteDrawData> samples, float spacingBetweenSamples, float meshTopOpacity = MeshTopOpacity)
        {
            if (samples.Count < 2) return;

            Rect mgContentRect = mgc.visualElement.contentRect;

            int count = samples.Count;
            float halfSpacing = spacingBetweenSamples / 2;

            // Left edges are shifted right and right edges shifted left. With samples at X=0 and
            // X=10 and spacing 2, the quad spans x=1 to x=9.
            float[] sampleLeftPointsX = samples.Select(x => x.X + halfSpacing).ToArray();
            float[] sampleRightPointsX = samples.Select(x => x.X - halfSpacing).ToArray();

            Vertex[] vertices = new Vertex[count * 4];

            for (int i = 0; i < count - 1; ++i)
            {
                var nextTopLeft = new Vector3(sampleLeftPointsX[i], samples[i].Y, Vertex.nearZ);
                var nextBottomLeft = new Vector3(sampleLeftPointsX[i], mgContentRect.height, Vertex.nearZ);

                var nextTopRight = new Vector3(sampleRightPointsX[i + 1], samples[i + 1].Y, Vertex.nearZ);
                var nextBottomRight = new Vector3(sampleRightPointsX[i + 1], mgContentRect.height, Vertex.nearZ);

                Color GetSampleColor(int index, float fade = 1f)
                {
                    Color c = samples[index].Color;
                    return new Color(c.r, c.g, c.b, c.a * fade);
                }

                Color topColor = GetSampleColor(i, meshTopOpacity);
                Color bottomColor = GetSampleColor(i, 0);

                vertices[i] = new Vertex() { position = nextTopLeft, tint = topColor };
                vertices[i + count] = new Vertex() { position = nextBottomLeft, tint = bottomColor };

                vertices[i + count * 2] = new Vertex() { position = nextTopRight, tint = topColor };
                vertices[i + count * 3] = new Vertex() { position = nextBottomRight, tint = bottomColor };
            }

            ushort[] indices = new ushort[(count - 1) * 6];
            for (var i = 0; i < count - 1; ++i)
            {
                indices[(i * 6) + 0] = (ushort)(i + 0);
                indices[(i * 6) + 1] = (ushort)(i + count * 3);
                indices[(i * 6) + 2] = (ushort)(i + count * 1);

                indices[(i * 6) + 3] = (ushort)(i + 0);
                indices[(i * 6) + 4] = (ushort)(i + count * 2);
                indices[(i * 6) + 5] = (ushort)(i + count * 3);
            }

            var mwd = mgc.Allocate(vertices.Length, indices.Length);
            mwd.SetAllVertices(vertices);
            mwd.SetAllIndices(indices);
        }

        /// <summary>
        /// Draws the profile as a filled band of the given thickness. The band is offset vertically
        /// by half the thickness above and below each point, so on steep parts it looks thinner
        /// than on flat ones. Painter2D paths are batched by color.
        /// </summary>
        public static void DrawRouteLine(MeshGenerationContext mgc, List<RouteDrawData> samples, float thickness)
        {
            int count = samples.Count;

            var painter = mgc.painter2D;
            float halfThickness = thickness / 2;

            // Traces along the upper edge left to right, then back along the lower edge, and fills
            // the closed polygon in the batch's first color.
            void DrawBatch(float halfThickness, Painter2D painter, List<RouteDrawData> batch)
            {
                if (batch.Count < 2)
                    return;

                painter.BeginPath();
                painter.fillColor = batch[0].Color;

                painter.MoveTo(new Vector2(batch[0].X, batch[0].Y - halfThickness));
                for (int i = 1; i < batch.Count; ++i)
                {
                    painter.LineTo(new Vector2(batch[i].X, batch[i].Y - halfThickness));
                }

                for (int i = batch.Count - 1; i >= 0; --i)
                {
                    painter.LineTo(new Vector2(batch[i].X, batch[i].Y + halfThickness));
                }

                painter.Fill();
            }

            // samples[0] is read here, so the list must not be empty. On a color change the batch
            // ends with sample i and a new one starts at it, so the pieces share a point. For
            // colors A,A,B,B this draws [A,A,B] in A and then [B,B] in B. The last sample never
            // starts a new batch.
            var batchSample = new List<RouteDrawData>() { samples[0] };
            for (int i = 1; i < count; ++i)
            {
                batchSample.Add(samples[i]);

                if (samples[i].Color != batchSample[0].Color && i != count - 1)
                {
                    DrawBatch(halfThickness, painter, batchSample);

                    batchSample = new List<RouteDrawData>() { samples[i] };
                }
            }
            DrawBatch(halfThickness, painter, batchSample);
        }

        /// <summary>
        /// Draws one separate quad per sample pair, inset by half the spacing at each end, in the
        /// color of the pair's first sample. A list with fewer than two samples draws nothing.
        /// </summary>
        public static void DrawSpacedRouteLine(MeshGenerationContext mgc, List<RouteDrawData> samples, float thickness, float spacingBetweenSamples)
        {
            int count = samples.Count;

            var painter = mgc.painter2D;

            float halfSpacing = spacingBetweenSamples / 2;
            float halfThickness = thickness / 2;

            for (int i = 0; i < count - 1; ++i)
            {
                Vector2 left = new(samples[i].X + halfSpacing, samples[i].Y - halfThickness);
                Vector2 right = new(samples[i + 1].X - halfSpacing, samples[i + 1].Y - halfThickness);

                // se and sw are the bottom corners, one full thickness below the left and right
                // top corners. The path goes top-left, top-right, bottom-right, bottom-left.
                Vector2 se = new(left.x, left.y + thickness);
                Vector2 sw = new(right.x, right.y + thickness);

                Color color = samples[i].Color;

                painter.BeginPath();
                painter.fillColor = color;
                painter.MoveTo(left);
                painter.LineTo(right);
                painter.LineTo(sw);
                painter.LineTo(se);
                painter.ClosePath();
                painter.Fill();
            }
        }

        /// <summary>
        /// Returns null unless geometry has at least two points. Geometry must be ordered by
        /// ascending Distance for the forward-only index scans. A null segment list is treated as
        /// empty.
        /// </summary>
        public static List<(float Alt, Color ColorTo, Color ColorFrom, int SegmentIndex)> PrepareRouteProfileSamples(
            IReadOnlyList<RouteGeometryPointData> geometry,
            IReadOnlyList<Backend.Route.RouteSegments.Model.RouteSegment> segments, int maxPoints = 1000, int minPoints = 10,
            int lapCount = 1, double lapLength = 0)
        {
            if (geometry == null || geometry.Count < 2)
                return null;

            segments ??= new List<Backend.Route.RouteSegments.Model.RouteSegment>();

            // The resample count is twice the geometry count, clamped: 300 points give 600, 3 give
            // 10, and 800 give the 1000 cap.
            int points = Mathf.Clamp(geometry.Count * 2, minPoints, maxPoints);
            // The tuple element names here differ from the return type. Conversion is by position,
            // so the slope color stored second reaches callers as ColorTo and the segment color as
            // ColorFrom.
            var colors = new List<(float Alt, Color ColorFrom, Color ColorTo, int SegmentIndex)>();

            float maxDist = (float)geometry.Last().Distance;
            // Fixed distance between consecutive resampled points. Slope is measured across it.
            float beforePointDist = maxDist / (points - 1);
            int idx1 = 0;
            int idx2 = 1;
            for (int pointIndex = 0; pointIndex < points; pointIndex++)
            {
                // Resampling starts at distance 0 and ends exactly at the last point's Distance.
                float dist = ((float)pointIndex / (float)(points - 1)) * maxDist;

                // idx1 ends on the last point at or before dist and idx2 on the first point past
                // it, both capped at the final index. Because dist only grows, neither index ever
                // moves back.
                while (idx1 < geometry.Count - 1 && geometry[idx1 + 1].Distance <= dist)
                    idx1++;

                while (idx2 < geometry.Count - 1 && geometry[idx2].Distance <= dist)
                    idx2++;

                float alt;
                // The two indices meet at the final point, where dist equals the last Distance and
                // no later point exists.
                if (idx1 == idx2)
                {
                    alt = (float)geometry[idx1].Altitude;
                }
                else
                {
                    var p1 = geometry[idx1];
                    var p2 = geometry[idx2];

                    // Passes the bracketing points' distance and altitude pairs together with dist
                    // to VTMath.Lerp.
                    alt = (float)VTMath.Lerp(p1.Distance, p1.Altitude, p2.Distance, p2.Altitude, dist);
                }

                // The first sample has no predecessor and gets Color.clear. The others get the
                // slope from the previous altitude. With 10 m spacing, a 0.5 m rise is 0.05 and
                // gets the third band.
                var col = colors.Count == 0 ? Color.clear : RouteSlopeColor(colors.Last().Alt, alt, beforePointDist);

                Backend.Route.RouteSegments.Model.RouteSegment segment = null;

                // Segment bounds are shifted by lap * lapLength for each lap in turn. The first
                // lap with a segment containing dist, ends inclusive, wins, and within a lap the
                // first matching segment in list order is taken.
                for (int lap = 0; lap < lapCount; lap++)
                {
                    segment = segments.FirstOrDefault(x => x.StartPointDistanceMeters + (lap * lapLength) <= dist && x.EndPointDistanceMeters + (lap * lapLength) >= dist);
                    if (segment != null)
                        break;
                }
                // -1 marks a sample outside every segment; it then gets Color.clear as its segment
                // color.
                int segmentIndex = segment == null ? -1 : segments.IndexOf(segment);
                colors.Add(new(alt, col, GetRouteSegmentColor(segment?.Type), segmentIndex));
            }

            // Shifts slope colors back by one, so entry i holds the slope from i to i+1 and the
            // leading Color.clear drops out.
            for (int i = 0; i < colors.Count - 1; i++)
            {
                colors[i] = new(colors[i].Alt, colors[i + 1].ColorFrom, colors[i].ColorTo, colors[i].SegmentIndex);
            }
            // The last entry takes the already shifted value of its neighbor, so the final two
            // entries share the last slope color. This needs at least two entries.
            colors[^1] = new(colors[^1].Alt, colors[^2].ColorFrom, colors[^1].ColorTo, colors[^1].SegmentIndex);

            return colors;


        }

        /// <summary>
        /// Computes the altitude extremes from the geometry and delegates. The checks are repeated
        /// here so the Max/Min scan is skipped on invalid input.
        /// </summary>
        public static Rect GetRouteCanvasMapping(IReadOnlyList<RouteGeometryPointData> geometry, float distance, Rect canvasRect, float thickness, float bottomMargin)
        {
            float canvasHeight = canvasRect.height - bottomMargin;
            if (geometry == null || geometry.Count < 2 ||
              float.IsNaN(distance) || float.IsNaN(canvasRect.width) || float.IsNaN(canvasRect.height) ||
              canvasRect.width < 10 || canvasHeight < 10)
                return Rect.zero;

            float maxAlt = (float)geometry.Max((x) => x.Altitude);
            float minAlt = (float)geometry.Min((x) => x.Altitude);         

            return GetRouteCanvasMapping(geometry, maxAlt, minAlt, distance, canvasRect, thickness, bottomMargin);
        }

        /// <summary>
        /// Returns Rect.zero for unusable input: no geometry, fewer than two points, NaN sizes, or
        /// a width or margin-adjusted height under 10 px. Otherwise it returns a rect whose x range
        /// is 0..distance and whose y range is the altitude window to map onto the whole canvas
        /// height.
        /// </summary>
        public static Rect GetRouteCanvasMapping(IReadOnlyList<RouteGeometryPointData> geometry, float maxAlt, float minAlt, float distance, Rect canvasRect, float thickness, float bottomMargin)
        {
            float canvasHeight = canvasRect.height - bottomMargin;
            if (geometry == null || geometry.Count < 2 ||
              float.IsNaN(distance) || float.IsNaN(canvasRect.width) || float.IsNaN(canvasRect.height) ||
              canvasRect.width < 10 || canvasHeight < 10)
                return Rect.zero;

            float altDifference = maxAlt - minAlt;
            if (altDifference <= 0)
            {
                // A flat profile gets a fixed 10-unit window ending at maxAlt.
                return new Rect(0, maxAlt - 10, distance, 10);
            }
            // This is the smallest altitude range allowed, which caps vertical exaggeration.
            // Height 100, thickness 4, width 400 and distance 10000 give 98/400*10000/5 = 490.
            float minDifference = (canvasHeight - thickness / 2) / canvasRect.width * distance / MaxRouteNormalizationFactor;

            if (altDifference < minDifference)
            {
                minAlt = maxAlt - minDifference;
                altDifference = minDifference;
            }

            // The window is stretched so that altDifference fills the height above the bottom
            // margin, and the margin shows extra altitude below. With height 120, margin 20 and
            // range 490, this gives maxAlt - 4.9*120 = maxAlt - 588.
            float mappingMinAlt = maxAlt - (altDifference / canvasHeight) * canvasRect.height;

            return new Rect(0, mappingMinAlt, distance, maxAlt - mappingMinAlt);
        }
    }
}
