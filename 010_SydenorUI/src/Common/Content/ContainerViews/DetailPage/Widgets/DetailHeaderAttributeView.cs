/*
 * A single row with a 32-pixel icon followed by a 28-point label, with a default height of 34.
 * EarlySet sets the icon and text color, Set changes the text and optionally the icon, and
 * TrimWidth shrinks the view to its content before the next layout.
 */
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Common.Content.ContainerViews.DetailPage.Widgets
{
    public class DetailHeaderAttributeView : UIView
    {
        private const float IconSize = 32;
        private const float Spacing = 16;
        public const float DefaultHeight = 34;

        protected UIImage icon;
        protected UILabel label;
        
        protected override void Initialize()
        {
            base.Initialize();

            Height = DefaultHeight;

            icon = UIRect.Create<UIImage>(transform);
            icon.name = nameof(icon);
            
            label = LabelFactory.Create(transform, 28, Fonts.Design3.HeadingPro.DoubleBold600);
            label.name = nameof(label);
            
            NeedsLayoutChildren = true;
        }

        public void EarlySet(string iconPath, Color textColor)
        {
            icon.Sprite = Resources.Load<Sprite>(iconPath);
            label.Color = textColor;
        }

        public void Set(string text)
        {
            label.Text = text;
            NeedsLayoutChildren = true;
        }

        public void Set(string text, string iconPath)
        {
            icon.Sprite = Resources.Load<Sprite>(iconPath);
            Set(text);
        }

        /// <summary>
        /// The label starts at 48, the icon size plus the gap of 16, so it never overlaps the icon;
        /// both are centered vertically.
        /// </summary>
        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            
            icon.Size = new Vector2(IconSize, IconSize);
            label.TrimSize();
            icon.Left = 0;
            icon.CenterY = Height / 2;
            label.Left = IconSize + Spacing;
            label.CenterY = Height / 2;
        }

        /// <summary>
        /// The width is the label width plus 48, so a label 120 wide gives a view 168 wide.
        /// </summary>
        public void TrimWidth()
        {
            label.TrimSize();
            var width = label.Width + Spacing + IconSize;
            Width = width;
            NeedsLayoutChildren = true;
        }
    }
}
