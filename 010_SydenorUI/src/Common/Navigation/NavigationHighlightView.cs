/*
 * Draws a non-interactive outline that frames whatever rect the navigation highlights, grown by
 * Expansion on every side. Initialize sets up a sliced image with square corners and the default
 * colour, AlignWithRect places it, and SetBordersWithRadius swaps in a rounded-corner sprite.
 * Sprites are generated once per (corner radius, Expansion) pair and kept in a static cache shared
 * by every instance.
 */
using UnityEngine;
using UnityEngine.UI;
using PeldaRia.UI;
using PeldaRia.Utils;
using System.Collections.Generic;

namespace Sydenor.UI.Common.Navigation
{
    public class NavigationHighlightView : UIImage
    {
        private const float OutlineWidth = 3f;
        /// <summary>
        /// Keyed by radius and Expansion together because the generated border width depends on
        /// both; entries are never removed.
        /// </summary>
        private static readonly Dictionary<(Vector4, float), Sprite> SpriteCache =
            new Dictionary<(Vector4, float), Sprite>();

        /// <summary>
        /// Read only when a sprite is chosen or the view is aligned, so changing it does not update
        /// the current sprite until SetBordersWithRadius runs again.
        /// </summary>
        public float Expansion { get; set; } = 10;

        protected override void Initialize()
        {
            base.Initialize();
            ImageComponent.raycastTarget = false;
            ImageComponent.type = Image.Type.Sliced;
            SetBordersWithRadius(Vector4.zero);
            SetColors(UINavigation.DefaultBaseColor);
        }

        public void AlignWithRect(Rect rect)
        {
            // Example: rect at (100,50) sized (200,40) with Expansion 10 gives Position (90,40)
            // and Size (220,60).
            Position = rect.position + -Vector2.one * Expansion;
            Size = rect.size + (Vector2.one * Expansion * 2);
            NeedsLayoutChildren = true;
            LayoutChildrenIfNeeded();
        }

        public void SetBordersWithRadius(Vector4 cornerRadius)
        {
            ImageComponent.sprite = GetSprites(cornerRadius);
        }

        public void SetColors(Color baseColor)
        {
            Color = baseColor;
        }

        private Sprite GetSprites(Vector4 cornerRadius)
        {
            if (!SpriteCache.ContainsKey((cornerRadius, Expansion)))
            {
                // The border is OutlineWidth plus Expansion, 13 with the defaults, so it covers
                // the padding added by AlignWithRect.
                SpriteCache.Add((cornerRadius, Expansion), CreateBorder(cornerRadius, OutlineWidth + Expansion));
            }

            return SpriteCache[(cornerRadius, Expansion)];
        }

        private Sprite CreateBorder(Vector4 cornerRadius, float borderWidth)
        {
            // The coefficient is 0 only for a zero radius, so square corners stay square, while any nonzero
            // radius grows by half the border width.
            Vector4 coefs = new Vector4(cornerRadius.x != 0f ? Mathf.Sign(cornerRadius.x) : 0f,
                cornerRadius.y != 0f ? Mathf.Sign(cornerRadius.y) : 0f,
                cornerRadius.z != 0f ? Mathf.Sign(cornerRadius.z) : 0f,
                cornerRadius.w != 0f ? Mathf.Sign(cornerRadius.w) : 0f);
            return global::PeldaRia.Utils.UIUtils.CreateSprite(cornerRadius + coefs * borderWidth / 2, CreateTexture2D, borderWidth);
        }

        private Texture2D CreateTexture2D(int width, int height, Vector4 radius, float borderWidth = 0f,
            bool readable = false)
        {
            // A border width of 0 becomes half the shorter side, filling the whole texture.
            float minSquareSize = Mathf.Min(width, height);

            if (borderWidth == 0f)
            {
                borderWidth = minSquareSize / 2f;
            }

            Texture2D tex = new Texture2D(width, height, TextureFormat.ARGB32, false)
            {
                wrapMode = TextureWrapMode.Clamp
            };
            // Pixels are stored row by row, so index i*width+j is row i, column j.
            Color32[] fillColorArray = tex.GetPixels32();
            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    var pixel = i * width + j;
                    // Uses the width minus Expansion, i.e. OutlineWidth, for the sharp inner
                    // outline, while the next call uses the full width for the wider halo.
                    float intensity1 = global::PeldaRia.Utils.UIUtils.GetIntensity(j, i, width, height, radius,
                        borderWidth - Expansion);
                    float intensity2 = global::PeldaRia.Utils.UIUtils.GetIntensity(j, i, width, height, radius, borderWidth);

                    // If both intensities are 1 the result is 0.75, an alpha of 191.
                    float intensity = ((intensity1 + intensity2 * 0.5f) * 0.5f);
                    fillColorArray[pixel] = new Color32(255, 255, 255, (byte)(255f * intensity));
                }
            }

            tex.SetPixels32(fillColorArray);
            // Uploads without mipmaps and drops the CPU-side copy.
            tex.Apply(false, true);
            return tex;
        }
    }
}
