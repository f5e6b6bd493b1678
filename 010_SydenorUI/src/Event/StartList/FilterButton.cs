/*
 * A rounded filter toggle with a clear background, a white or yellow selected tint, and a label
 * that either shrinks to its text or wraps and auto-sizes inside a fixed width. Initialize styles
 * the button and starts it unselected. LayoutChildren recomputes the corner radius on every layout
 * so the rounding follows the current size.
 */
using Sydenor.UI.Common;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
namespace Sydenor.UI.Event.StartList
{
    using System;
    using global::PeldaRia.UI;
    using global::PeldaRia.Common;
    using UnityEngine;
    using UnityEngine.UI;
    using Common;

    public class FilterButton : UIButton
    {
        protected override void Initialize()
        {
            base.Initialize();

            BackgroundColor = Colors.Clear;
            LabelFactory.SetStyle(Label, 19, FontTypeFace.Proportional);
            AddComponent<MouseOverPointer>();

            // Phones get size 16, which overrides the 19 set by SetStyle just above, so this step
            // has to come after it.
            if (Platform.IsPhone)
                Label.FontSize = 16;

            SetSelected(false);
        }

        public void SetLabel(string label, float targetWidth = 72)
        {
            Label.Text = label;
            // With the default width of 72, text measuring 60 is trimmed to fit. Text measuring 90
            // gets a 72x23 box that auto-sizes the font, wraps horizontally and truncates anything
            // past the bottom.
            if (Label.GetTrimmedSize().x <= targetWidth)
            {
                Label.TrimSize();
            }
            else
            {
                Label.Size                 = new Vector2(targetWidth, 23);
                Label.EnableAutoSizing     = true;
                Label.VerticalOverflow     = VerticalWrapMode.Truncate;
                Label.HorizontalOverflow   = HorizontalWrapMode.Wrap;
            }
        }

        public void SetSelected(bool selected)
        {
            Label.Color = selected ? Colors.Yellow : Colors.White;
            Image.Color = selected ? Colors.Yellow : Colors.White;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // The radius is half the shorter side, so the ends are fully round: a 100x20 button
            // gets radius 10 on every corner.
            CornerRadius = Vector4.one * Math.Min(Width, Height) / 2;
        }
    }
}
