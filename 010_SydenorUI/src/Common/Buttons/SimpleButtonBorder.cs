/*
 * Draws a sliced border image over a SimpleButton and resizes it to the full button on every
 * layout. The sprite depends on the button's corner radius and the border thickness. Generated
 * sprites are shared through a static cache keyed by both values, so buttons with the same shape
 * reuse one sprite. Awake creates the border, assigns the sprite, refreshes hover colors and lays
 * out once.
 */
using UnityEngine;
using UnityEngine.UI;
using PeldaRia.UI;
using PeldaRia.Utils;

namespace Sydenor.UI.Common.Buttons
{
    [RequireComponent(typeof (SimpleButton))]
    public class SimpleButtonBorder : SimpleButtonExtension
    {
        private static class SpriteCache
        {
            /// <summary>
            /// Entries are only ever added, so every distinct radius and thickness pair keeps its
            /// sprite for the life of the process.
            /// </summary>
            private static readonly System.Collections.Generic.Dictionary<(Vector4 cornerRadius, int borderThickness), Sprite> Cache =
                new System.Collections.Generic.Dictionary<(Vector4 cornerRadius, int borderThickness), Sprite>();

            public static Sprite Get(Vector4 cornerRadius, int borderThickness)
            {
                if(!Cache.TryGetValue((cornerRadius, borderThickness), out var sprite))
                {
                    Cache.Add((cornerRadius, borderThickness), sprite = global::PeldaRia.Utils.UIUtils.CreateSprite(cornerRadius, borderThickness));
                }

                return sprite;
            }
        }
        
        public UIImage Border { get; private set; }
        /// <summary>
        /// A colour set before Awake is stored here and applied in CreateBorder.
        /// </summary>
        private Color color;

        public Color Color
        {
            get => color;
            set
            {
                color = value;
                if (Border != null)
                {
                    Border.Color = color;
                }
            }
        }

        private int borderThickness = 2;

        public int BorderThickness
        {
            get => borderThickness;
            set
            {
                // Skips regenerating the sprite when the thickness is unchanged.
                if (borderThickness == value)
                {
                    return;
                }
                borderThickness = value;
                UpdateBorderTexture();
            }
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            
            Border.Size = SimpleButton.Size;
            Border.Position = Vector2.zero;
        }

        protected override void Awake()
        {
            base.Awake();
            CreateBorder();
            UpdateBorderTexture();
            SimpleButton.HoverColors(false)?.RefreshColors();
            LayoutChildren();
        }

        private void CreateBorder()
        {
            Border = UIRect.Create<UIImage>(SimpleButton.transform, "Border");
            Border.ImageComponent.type = Image.Type.Sliced;
            Border.Color = color;
        }

        private void UpdateBorderTexture()
        {
            // Math.Sign gives 0 for a square corner, so only rounded corners grow by half the
            // thickness. For example, radius (8,8,0,0) with thickness 2 becomes (9,9,0,0).
            var cornerRadiusSign = new Vector4(System.Math.Sign(SimpleButton.CornerRadius.x),
                System.Math.Sign(SimpleButton.CornerRadius.y),System.Math.Sign(SimpleButton.CornerRadius.z),
                System.Math.Sign(SimpleButton.CornerRadius.w));
            var cornerRadius =
                SimpleButton.CornerRadius+
                (cornerRadiusSign *BorderThickness/2f);
            
            Border.Sprite = SpriteCache.Get(cornerRadius, BorderThickness);
        }

    }
}
