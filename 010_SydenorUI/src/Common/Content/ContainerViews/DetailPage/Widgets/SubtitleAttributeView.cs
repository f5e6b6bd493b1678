/*
 * A two-line attribute: a small header, either an icon or an uppercase title, above a value text.
 * Each Set overload picks one header, hides the other and calls TrimSize, so the width follows the
 * wider of the header and the value. LayoutChildren then places the value 5 below the visible
 * header. The height stays at the default of 60.
 */
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Common.Content.ContainerViews.DetailPage.Widgets
{
    public class SubtitleAttributeView : UIView
    {
        private const float Spacing = 5;
        private const float IconSize = 24;
        private const float DefaultHeight = 60;
        private const float TitleHeight = 24;

        private UIImage icon;
        private UILabel title;
        private UILabel text;

        protected override void Initialize()
        {
            base.Initialize();
            Height = DefaultHeight;

            // Truncation keeps long texts within their bounds instead of running past the view.
            title = LabelFactory.Design3.Create(transform, nameof(title), Styles.LabelStyles.Uppercase16Bold, Colors.Design3.Text.Muted);
            title.OverflowMode = TMPro.TextOverflowModes.Truncate;
            text = LabelFactory.Design3.Create(transform, nameof(text), Styles.LabelStyles.Text24Bold, Colors.Design3.Text.Muted);
            text.OverflowMode = TMPro.TextOverflowModes.Truncate;
            icon = UIRect.Create<UIImage>(transform);
            icon.Size = new Vector2(IconSize, IconSize);
            icon.name = nameof(icon);

            NeedsLayoutChildren = true;
        }

        public void Set(Sprite sprite, string valueText)
        {
            icon.Sprite = sprite;
            
            text.Text = valueText;
            
            icon.Hidden = false;
            title.Hidden = true;
            
            TrimSize();
            NeedsLayoutChildren = true;
        }

        public void Set(string titleText, string valueText)
        {
            title.Text = titleText;
            
            text.Text = valueText;
            
            icon.Hidden = true;
            title.Hidden = false;

            TrimSize();
            NeedsLayoutChildren = true;
        }
        
        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            icon.Left = 0;
            icon.Top = 0;

            title.Left = 0;
            title.Top = 0;
            
            text.Left = 0;
            // Both headers end 24 below the top, the icon by its size and the title by the height
            // TrimSize sets, so the value starts at 29 in either mode.
            text.Top = (icon.Hidden ? title.Bottom : icon.Bottom) + Spacing;
        }

        /// <summary>
        /// The title height is forced to 24 after trimming so both modes line up. An icon 24 wide
        /// with a value 150 wide gives a width of 150.
        /// </summary>
        private void TrimSize()
        {
            title.TrimSize();
            text.TrimSize();
            title.Height = TitleHeight;

            Width = Mathf.Max(icon.Hidden ? title.Width : icon.Width, text.Width);

            NeedsLayoutChildren = true;
        }
    }
}
