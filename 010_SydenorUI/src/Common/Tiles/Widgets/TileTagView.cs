/*
 * A tag pill with an optional icon and an optional upper-case label, each shown only when its path
 * or text is non-empty. EarlySet stores the icon path, text and colors and loads the sprite. Set
 * updates the text and any colors given. TrimWidth sizes the view before LayoutChildren places the
 * icon, then the label, from the left inset.
 */
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;
using TMPro;
using UnityEngine;

namespace Sydenor.UI.Common.Tiles.Widgets
{
    public class TileTagView : UIView
    {
        private UIImage icon;
        private UILabel label;

        public float HorizontalInset { get; set; } = 8;
        public float Space { get; set; } = 4;
        public float IconSize { get; set; } = 16;

        private string iconPath;
        private string text;
        
        /// <summary>
        /// Both checks read the stored fields, so they reflect the last EarlySet or Set.
        /// </summary>
        public bool HasText => !string.IsNullOrEmpty(text);
        public bool HasIcon => !string.IsNullOrEmpty(iconPath);

        protected override void Initialize()
        {
            base.Initialize();
            icon = Create<UIImage>(transform);
            icon.name = "icon";
            label = LabelFactory.Design3.Create(
                transform,
                "label",
                LabelStyles.Text16Bold,
                Colors.Design3.Text.Default
            );
            label.FontStyle = FontStyles.UpperCase;
            label.name = "label";
            NeedsLayoutChildren = true;
        }

        /// <summary>
        /// Does not flag layout, so it relies on a later TrimWidth or layout pass. The icon sprite
        /// changes only here, and an empty path leaves the old sprite, which layout then hides.
        /// </summary>
        public void EarlySet(string iconPath, string text, Color backgroundColor, Color? textColor = null, Color? iconColor = null)
        {
            BackgroundColor = backgroundColor;
            
            this.iconPath = iconPath;
            this.text = text;

            label.Color = textColor ?? Colors.Design3.Text.Default;
            label.Text = text;

            if (HasIcon)
            {
                icon.Sprite = Resources.Load<Sprite>(iconPath);
                icon.Color = iconColor ?? Colors.Design3.Icon.Active;
            }
        }
        
        /// <summary>
        /// Null colors keep the current ones. The icon path is untouched, so an icon set by
        /// EarlySet stays.
        /// </summary>
        public void Set(string text,
            Color? backgroundColor = null, 
            Color? textColor = null,
            Color? iconColor = null)
        {
            this.text = text;
            label.Text = text;
            
            if (backgroundColor.HasValue) BackgroundColor = backgroundColor.Value;

            if (textColor.HasValue)
                label.Color = textColor.Value;

            if (iconColor.HasValue)
                icon.Color = iconColor.Value;
            
            NeedsLayoutChildren = true;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // Running left edge: inset, then icon, then Space only when both icon and text are
            // present.
            var centerX = HorizontalInset;
            if (HasIcon)
            {
                icon.Hidden = false;
                icon.Size = new Vector2(IconSize, IconSize);
                icon.Left = HorizontalInset;
                icon.CenterY = Height / 2;
                centerX += IconSize;
            }
            else
                icon.Hidden = true;
            
            if (HasText)
            {
                if (HasIcon)
                    centerX += Space;
                label.Hidden = false;
                label.TrimSize();
                label.CenterY = Height / 2;
                label.Left = centerX;
            }
            else
                label.Hidden = true;
        }

        public void TrimWidth()
        {
            var totalWidth = HorizontalInset;
            if (HasIcon)
            {
                totalWidth += IconSize;
            }

            if (HasText)
            {
                if (HasIcon)
                    totalWidth += Space;
                
                label.Hidden = false;
                label.TrimSize();
                totalWidth += label.Size.x;
            }
            
            // Example with an icon and a 50-wide label: 8 + 16 + 4 + 50 + 8 = 86.
            var desiredWidth = totalWidth + HorizontalInset;
            
            // Icon-only tags become square and rewrite HorizontalInset to center the icon; for
            // example, height 32 and icon 16 give inset 8. The new inset stays for later calls.
            if (HasIcon && !HasText)
            {
                desiredWidth = Height;
                HorizontalInset = (Height - IconSize) / 2;
            }
            
            Width = desiredWidth;
            NeedsLayoutChildren = true;
        }
    }
}
