using UnityEngine;
using UnityEngine.UI;

namespace PeldaRia.UI
{
    /// <summary>
    /// A ring that fills clockwise from the top by the fraction Value (0 to 1): a radially filled
    /// image over an optional full background image, both the size of the view.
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

        protected override void Initialize()
        {
            base.Initialize();

            background = Create<UIImage>(transform, "Background");
            background.ImageComponent.raycastTarget = false;
            fill = Create<UIImage>(transform, "Fill");
            fill.ImageComponent.raycastTarget = false;
            fill.ImageType = Image.Type.Filled;
            fill.FillMethod = Image.FillMethod.Radial360;
            fill.ImageComponent.fillOrigin = (int)Image.Origin360.Top;
            fill.ImageComponent.fillClockwise = true;
            fill.FillAmount = 0f;
        }

        /// <summary>
        /// The fill sprite and colour, and the background sprite and colour; a null background
        /// sprite hides the background.
        /// </summary>
        public void SetGraphics(Sprite fillSprite, Sprite backgroundSprite, Color fillColor, Color backgroundColor)
        {
            fill.Sprite = fillSprite;
            fill.Color = fillColor;
            background.Sprite = backgroundSprite;
            background.Color = backgroundColor;
            background.Active = backgroundSprite != null;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            background.Position = fill.Position = Vector2.zero;
            background.Size = fill.Size = Size;
        }
    }
}
