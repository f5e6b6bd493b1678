using UnityEngine;

namespace PeldaRia.Utils.Image
{
    /// <summary>
    /// Resizes a readable texture in place.
    /// </summary>
    public static class TextureScale
    {
        /// <summary>
        /// Each new pixel blends the four source pixels around its position, so the corners of the
        /// old and the new texture stay on each other.
        /// </summary>
        public static void Bilinear(Texture2D tex, int newWidth, int newHeight)
        {
            var source = tex.GetPixels();
            int width = tex.width;
            int height = tex.height;
            var result = new Color[newWidth * newHeight];

            float ratioX = newWidth > 1 ? (width - 1f) / (newWidth - 1f) : 0f;
            float ratioY = newHeight > 1 ? (height - 1f) / (newHeight - 1f) : 0f;

            for (int y = 0; y < newHeight; y++)
            {
                float sy = y * ratioY;
                int y0 = (int)sy;
                int y1 = Mathf.Min(y0 + 1, height - 1);
                float ty = sy - y0;

                for (int x = 0; x < newWidth; x++)
                {
                    float sx = x * ratioX;
                    int x0 = (int)sx;
                    int x1 = Mathf.Min(x0 + 1, width - 1);
                    float tx = sx - x0;

                    var bottom = Color.Lerp(source[y0 * width + x0], source[y0 * width + x1], tx);
                    var top = Color.Lerp(source[y1 * width + x0], source[y1 * width + x1], tx);
                    result[y * newWidth + x] = Color.Lerp(bottom, top, ty);
                }
            }

            tex.Reinitialize(newWidth, newHeight);
            tex.SetPixels(result);
            tex.Apply();
        }
    }
}
