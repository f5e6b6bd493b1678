using UnityEngine;
using UnityEngine.UI;

namespace PeldaRia.UI
{
    /// <summary>
    /// A round progress indicator: a background image under a fill image that is drawn clockwise
    /// around its centre for the given fraction; Value is clamped to 0..1.
    /// </summary>
    public class UIRadialProgressBar : UIRect
    {
        private UIImage background;
        private UIImage fill;

        public float Value
        {
            get => fill.FillAmount;
            set => fill.FillAmount = Mathf.Clamp01(value);
        }

        /// <summary>
        /// A null sprite leaves that image without a sprite.
        /// </summary>
        public void SetGraphics(Sprite fillSprite, Sprite backgroundSprite, Color fillColor, Color backgroundColor)
        {
            fill.Sprite = fillSprite;
            fill.Color = fillColor;
            background.Sprite = backgroundSprite;
            background.Color = backgroundColor;
            background.Active = backgroundSprite != null;
        }

        protected override void Initialize()
        {
            base.Initialize();

            background = Create<UIImage>(transform, "Background");
            fill = Create<UIImage>(transform, "Fill");
            fill.ImageType = Image.Type.Filled;
            fill.FillMethod = Image.FillMethod.Radial360;
            fill.FillAmount = 0f;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            background.Size = Size;
            background.Position = Vector2.zero;
            fill.Size = Size;
            fill.Position = Vector2.zero;
        }
    }
}
