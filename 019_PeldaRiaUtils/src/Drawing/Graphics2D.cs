/*
 * Rasterizes lines and curves straight into a Unity Texture2D by writing single pixels. DrawLine
 * builds a thick line from several parallel one-pixel Bresenham passes through DrawLineInternal.
 * DrawLineAA draws a width-aware anti-aliased line whose edge pixels get reduced alpha.
 * DrawQuadraticBezier flattens a curve into short DrawLine segments. Every pixel goes through
 * SetPixel, where the pen's ColorFunc, when set, overrides its flat Color per coordinate. Nothing
 * here calls Texture2D.Apply, so the caller must apply the texture before changes become visible
 * on the GPU.
 */
using System;
using UnityEngine;
using Math = System.Math;
using Pen = PeldaRia.Utils.Drawing.Pen;

namespace PeldaRia.Utils.Drawing
{
    public static class Graphics2D
    {
        public static void DrawLine(Texture2D texture, Pen pen, int x0, int y0, int x1, int y1)
        {
            // Fractional widths are truncated and anything under 1 becomes a single pixel, so a
            // width of 2.9 draws two passes.
            int width = Mathf.Max(1, (int)pen.Width);
            
            DrawLineInternal(texture, pen, x0, y0, x1, y1);
            
            // Extra passes are shifted along the minor axis: horizontally for steep lines,
            // vertically for shallow ones, so the stroke widens across its run.
            bool isSteep = Math.Abs(y1 - y0) > Math.Abs(x1 - x0);

            for (int i = 1; i < width; i++)
            {
                // Offsets alternate around the centre pass: i = 1, 2, 3, 4 give +1, -1, +2, -2, so
                // width 4 covers offsets 0, +1, -1, +2.
                int offset = i % 2 == 1 ? (i + 1) / 2 : -i / 2;

                if (isSteep)
                {
                    DrawLineInternal(texture, pen, x0 + offset, y0, x1 + offset, y1);
                }
                else
                {
                    DrawLineInternal(texture, pen, x0, y0 + offset, x1, y1 + offset);
                }
            }
        }
        
        public static void DrawLineAA(Texture2D texture, Pen pen, int x0, int y0, int x1, int y1)
        {
            float dx = Mathf.Abs(x1 - x0);
            float dy = Mathf.Abs(y1 - y0);
            int sx = x0 < x1 ? 1 : -1;
            int sy = y0 < y1 ? 1 : -1;
            float err, e_, length;

            length = Mathf.Sqrt(dx * dx + dy * dy);
            var width = pen.Width;
            // dx and dy become the components of the unit direction vector, so the error terms
            // below are fractions of a pixel.
            dx /= length;
            dy /= length;
            // width now counts the pixels beyond the centre pixel, and half of it is spread to
            // each side.
            width = width - 1;

            // dx < dy means a steep line: spans run horizontally and y advances one row per pass.
            // Here x1 is reused as scratch (half-width, then the running x), which works because
            // the loop ends on y0 == y1.
            if (dx < dy)
            {
                x1 = Mathf.RoundToInt((width * 0.5f) / dy);
                err = x1 * dy - width * 0.5f;
                x0 -= x1 * sx;

                while (true)
                {
                    // The leading edge pixel gets alpha 1 - err, interior pixels in the inner loop
                    // keep full pen alpha, and the trailing edge gets 1 - e_.
                    SetPixel(texture, pen, x1 = x0, y0, 1 - err);
                    e_ = dy - err - width;

                    for (; e_ + dy < 1; e_ += dy)
                    {
                        SetPixel(texture, pen, x1 = x1 + sx, y0);
                    }

                    SetPixel(texture, pen, x1 + sx, y0, 1 - e_);

                    if (y0 == y1)
                    {
                        break;
                    }

                    // err accumulates minor-axis drift per row; once it exceeds one pixel the span
                    // start moves one column and dy is subtracted.
                    err += dx;

                    if (err > 1)
                    {
                        err -= dy;
                        x0 += sx;
                    }

                    y0 += sy;
                }
            }
            else
            {
                // Shallow-line mirror of the branch above: y1 is reused as scratch, and the loop
                // ends when x0 reaches x1.
                y1 = Mathf.RoundToInt((width * 0.5f) / dx);
                err = y1 * dx - width * 0.5f;
                y0 -= y1 * sy;

                while (true)
                {
                    SetPixel(texture, pen, x0, y1 = y0, 1 - err);
                    e_ = dx - err - width;

                    for (; e_ + dx < 1; e_ += dx)
                    {
                        SetPixel(texture, pen, x0, y1 = y1 + sy);
                    }

                    SetPixel(texture, pen, x0, y1 + sy, 1 - e_);

                    if (x0 == x1)
                    {
                        break;
                    }

                    err += dy;

                    if (err > 1)
                    {
                        err -= dx;
                        y0 += sy;
                    }

                    x0 += sx;
                }
            }
        }

        public static void DrawQuadraticBezier(Texture2D texture, Pen pen, float x0, float y0, float x1, float y1, float x2, float y2)
        {
            // Sum of the control-polygon edges, never shorter than the curve; with a 5-pixel
            // resolution, (0,0), (30,40), (60,0) give 50 + 50 = 100 and 20 steps.
            float estimateSize = Mathf.Sqrt((x1 - x0) * (x1 - x0) + (y1 - y0) * (y1 - y0)) + Mathf.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1));
            float res = 5.0f;
            int steps = Mathf.CeilToInt(estimateSize / res);
            var prev = new Vector2(x0, y0);

            // Inner points use t = 1/steps up to (steps-1)/steps, and the endpoint is drawn after
            // the loop. With steps of 0 or 1 the loop is skipped and a single line joins start and
            // end.
            for (int i = 1; i < steps; ++i)
            {
                var t = (float)i / steps;
                var p = GetQuadraticBezierPoint(x0, y0, x1, y1, x2, y2, t);
                // Casting truncates, so each segment endpoint can sit up to a pixel from the exact
                // curve point.
                DrawLine(texture, pen, (int)prev.x, (int)prev.y, (int)p.x, (int)p.y);
                prev = p;
            }

            DrawLine(texture, pen, (int)prev.x, (int)prev.y, (int)x2, (int)y2);
        }

        private static void DrawLineInternal(Texture2D texture, Pen pen, int x0, int y0, int x1, int y1)
        {
            // Swapping x and y for steep lines makes the loop always step along the longer axis;
            // the swap is undone when plotting.
            bool isSteep = Math.Abs(y1 - y0) > Math.Abs(x1 - x0);

            if (isSteep)
            {
                int t;
                t = x0;
                x0 = y0;
                y0 = t;
                t = x1;
                x1 = y1;
                y1 = t;
            }

            // Ordering left to right lets the loop only increment x, while ystep carries the
            // vertical direction.
            if (x0 > x1)
            {
                int t;
                t = x0;
                x0 = x1;
                x1 = t;
                t = y0;
                y0 = y1;
                y1 = t;
            }

            int dx = x1 - x0;
            int dy = Math.Abs(y1 - y0);
            // Bresenham error starts at half the run; for (0,0)-(4,2), dx 4, dy 2 and error 2 plot
            // (0,0), (1,0), (2,1), (3,1), (4,2), both endpoints included.
            int error = dx / 2;
            int ystep = (y0 < y1) ? 1 : -1;
            int y = y0;

            for (int x = x0; x <= x1; x++)
            {
                int pixelX = isSteep ? y : x;
                int pixelY = isSteep ? x : y;

                SetPixel(texture, pen, pixelX, pixelY);

                error -= dy;
                if (error < 0)
                {
                    y += ystep;
                    error += dx;
                }
            }
        }

        private static void SetPixel(Texture2D texture, Pen pen, int x, int y)
        {
            var color = (pen.ColorFunc != null) ? pen.ColorFunc(x, y) : pen.Color;
            texture.SetPixel(x, y, color);
        }

        private static void SetPixel(Texture2D texture, Pen pen, int x, int y, float intensity)
        {
            Color color = (pen.ColorFunc != null) ? pen.ColorFunc(x, y) : pen.Color;
            // Intensity scales only alpha, clamped to 0..1; Texture2D.SetPixel replaces the stored
            // colour rather than blending over it.
            color.a *= Mathf.Clamp01(intensity);
            texture.SetPixel(x, y, color);
        }

        private static Vector2 GetQuadraticBezierPoint(float x0, float y0, float x1, float y1, float x2, float y2, float t)
        {
            // Bernstein weights that sum to 1; at t = 0.5 they are 0.25, 0.5, 0.25.
            float a = (1 - t) * (1 - t);
            float b = 2 * t * (1 - t);
            float c = t * t;
            float x = a * x0 + b * x1 + c * x2;
            float y = a * y0 + b * y1 + c * y2;
            return new Vector2(x, y);
        }
    }
}
