using System;
using UnityEngine;

namespace PeldaRia.Utils
{
    /// <summary>
    /// Rounded-rectangle art made in code. A radius vector holds the corners as top-left, top-right,
    /// bottom-right, bottom-left. Sprites are 9-sliced, with the corners as borders, so they
    /// stretch to any size and keep their corners.
    /// </summary>
    public static class UIUtils
    {
        public static Sprite CreateSprite(Vector4 radius, float borderWidth = 0f)
        {
            return CreateSprite(radius, CreateTexture2D, borderWidth);
        }

        /// <summary>
        /// The texture is as small as the corners allow, with one stretchable pixel between them.
        /// </summary>
        public static Sprite CreateSprite(Vector4 radius, Func<int, int, Vector4, float, bool, Texture2D> createTexture, float borderWidth)
        {
            float left = Mathf.Max(radius.x, radius.w);
            float right = Mathf.Max(radius.y, radius.z);
            float top = Mathf.Max(radius.x, radius.y);
            float bottom = Mathf.Max(radius.w, radius.z);

            // A border needs room for its width even where the corners are square.
            left = Mathf.Max(left, borderWidth);
            right = Mathf.Max(right, borderWidth);
            top = Mathf.Max(top, borderWidth);
            bottom = Mathf.Max(bottom, borderWidth);

            int width = Mathf.CeilToInt(left) + Mathf.CeilToInt(right) + 1;
            int height = Mathf.CeilToInt(top) + Mathf.CeilToInt(bottom) + 1;

            Texture2D texture = createTexture(width, height, radius, borderWidth, false);
            var border = new Vector4(Mathf.CeilToInt(left), Mathf.CeilToInt(bottom), Mathf.CeilToInt(right), Mathf.CeilToInt(top));

            return Sprite.Create(texture, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f), 100f, 0, SpriteMeshType.FullRect, border);
        }

        public static Sprite CreateSprite(Texture2D texture)
        {
            return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }

        /// <summary>
        /// White with the shape in the alpha. A border width of 0 fills the shape.
        /// </summary>
        public static Texture2D CreateTexture2D(int width, int height, Vector4 radius, float borderWidth = 0f, bool readable = false)
        {
            if (borderWidth == 0f)
            {
                borderWidth = Mathf.Max(width, height);
            }

            var texture = new Texture2D(width, height, TextureFormat.RGBA32, false)
            {
                wrapMode = TextureWrapMode.Clamp
            };

            var pixels = new Color[width * height];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    pixels[y * width + x] = new Color(1f, 1f, 1f, GetIntensity(x, y, width, height, radius, borderWidth));
                }
            }

            texture.SetPixels(pixels);
            texture.Apply(false, !readable);
            return texture;
        }

        /// <summary>
        /// How much of pixel (x, y) lies in the band of borderWidth inside the rounded rectangle's
        /// edge, from 0 to 1, with a one-pixel soft edge. Row 0 is the bottom row.
        /// </summary>
        public static float GetIntensity(int x, int y, int width, int height, Vector4 radius, float borderWidth)
        {
            float px = x + 0.5f;
            float py = y + 0.5f;

            // Distance from the pixel centre to the outline, positive inside.
            float inside = Mathf.Min(Mathf.Min(px, width - px), Mathf.Min(py, height - py));

            bool isLeft = px < width / 2f;
            bool isTop = py >= height / 2f;
            float r = isTop ? (isLeft ? radius.x : radius.y) : (isLeft ? radius.w : radius.z);

            if (r > 0f)
            {
                float cx = isLeft ? r : width - r;
                float cy = isTop ? height - r : r;
                bool inCorner = (isLeft ? px < cx : px > cx) && (isTop ? py > cy : py < cy);
                if (inCorner)
                {
                    float dx = px - cx;
                    float dy = py - cy;
                    inside = r - (float)Math.Sqrt(dx * dx + dy * dy);
                }
            }

            float outer = Mathf.Clamp01(inside + 0.5f);
            float inner = Mathf.Clamp01(borderWidth - inside + 0.5f);

            return Mathf.Min(outer, inner);
        }

        /// <summary>
        /// A texture decoded from downloaded image data, or null when the data is no image. It stays
        /// readable only when asked (e.g. to be blurred afterwards).
        /// </summary>
        public static Texture2D CreateTexture(byte[] data, bool readable)
        {
            var texture = new Texture2D(2, 2, TextureFormat.RGBA32, false);
            if (!texture.LoadImage(data))
            {
                return null;
            }

            texture.Apply(false, !readable);
            return texture;
        }

        /// <summary>
        /// A sprite of the whole decoded image; null when the data is no image.
        /// </summary>
        public static Sprite CreateSprite(byte[] data)
        {
            var texture = CreateTexture(data, false);
            return texture != null ? CreateSprite(texture) : null;
        }

        /// <summary>
        /// A sprite of the decoded image with its corners rounded by radius (transparent outside);
        /// null when the data is no image.
        /// </summary>
        public static Sprite CreateSprite(byte[] data, Vector4 radius)
        {
            if (radius == Vector4.zero)
            {
                return CreateSprite(data);
            }

            var texture = CreateTexture(data, true);
            if (texture == null)
            {
                return null;
            }

            var pixels = texture.GetPixels();
            int width = texture.width, height = texture.height;
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    var pixel = pixels[y * width + x];
                    pixel.a *= GetIntensity(x, y, width, height, radius, Mathf.Max(width, height));
                    pixels[y * width + x] = pixel;
                }
            }

            texture.SetPixels(pixels);
            texture.Apply(false, true);
            return CreateSprite(texture);
        }
    }
}
