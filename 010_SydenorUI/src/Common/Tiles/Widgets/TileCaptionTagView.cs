/*
 * A colored caption pill holding one ellipsized label inset 12 on each side. Set swaps the text
 * and colors, TrimSize fits the view to the text at a fixed height of 40, and LayoutChildren
 * centers the label vertically.
 */
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.Common.Tiles.Widgets
{
    public class TileCaptionTagView : UIView
    {
        private const float TextInset = 12f;
        private const float DefaultHeigth = 40f;
        private UILabel label;

        protected override void Initialize()
        {
            base.Initialize();
            label = LabelFactory.Design3.Create(
                transform,
                "label",
                LabelStyles.Text20Bold,
                Colors.Design3.Text.Default
            );
            // Overrides the color just passed to the factory; Set later replaces it again.
            label.Color = Colors.White;
            label.name = "label";
            label.OverflowMode = TextOverflowModes.Ellipsis;
            NeedsLayoutChildren = true;
        }

        public void Set(string text, Color backgroundColor, Color textColor)
        {
            BackgroundColor = backgroundColor;
            label.Color = textColor;
            label.Text = text;
            NeedsLayoutChildren = true;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            label.TrimSize();
            label.Left = TextInset;
            label.CenterY = Height / 2;
            // Sizing the label to the view width minus both insets lets text longer than the view
            // be cut with an ellipsis; for example, width 200 gives a 176-wide label.
            label.Width = Width - TextInset - TextInset;
        }

        public void TrimSize()
        {
            label.TrimSize();
            Height = DefaultHeigth;
            Width = label.Width + TextInset + TextInset;
            NeedsLayoutChildren = true;
        }
    }
}
