/*
 * Draws a rounded, half-transparent 120 by 30 badge with one centred monospaced frame-rate label.
 * In Awake it attaches its own FpsViewController, which feeds it through SetFps and SetBorder.
 */
using Sydenor.UI.Common.Consts;
using PeldaRia.UI;
using PeldaRia.Utils.Performance;
using UnityEngine;

namespace Sydenor.UI.Sys.Debug.AdminDebugView
{
    public class FpsView : UIView
    {
        FpsViewController controller;
        UILabel fpsLabel;
        
        protected override void Awake()
        {
            base.Awake();
            controller = AddComponent<FpsViewController>();
        }

        protected override void Initialize()
        {
            base.Initialize();
            Size = new Vector2(120, 30);
            BackgroundColor = Colors.Black50;
            SetCornerRadius(12);
            
            fpsLabel = Create<UILabel>(transform, "fpsLabel");
            fpsLabel.HorizontalAlignment = TMPro.HorizontalAlignmentOptions.Center;
            fpsLabel.VerticalAlignment = TMPro.VerticalAlignmentOptions.Geometry;
            fpsLabel.Color = Colors.White;
            fpsLabel.FontSize = 25;
            fpsLabel.FontSizeMin = 15;
            fpsLabel.FontSizeMax = 25;
            fpsLabel.Font = Fonts.GetFont((int)fpsLabel.FontSize, FontTypeFace.Monospaced);
            // The text shrinks between 25 and 15 to fit and never wraps; anything still too long
            // overflows the label instead of being cut.
            fpsLabel.EnableAutoSizing = true;
            fpsLabel.EnableWordWrapping = false;
            fpsLabel.OverflowMode = TMPro.TextOverflowModes.Overflow;
        }

        public void SetFps(double value)
        {
            // F0 rounds to a whole number, so 59.6 shows as "FPS:60".
            fpsLabel.Text = $"FPS:{value:F0}";
        }
        
        public void SetBorder(float borderWidth, Color borderColor)
        {
            BorderWidth = borderWidth;
            BorderColor = borderColor;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // Width minus 10, centred, leaves a 5-unit margin on each side.
            fpsLabel.Width = Width - 10;
            fpsLabel.Height = Height;
            fpsLabel.Center = Size / 2;
        }
    }
}
