/*
 * Menu button that shows an icon over an optional label, with a rounded highlight behind the icon
 * for selection and hover. The label shows only when the button is at least PreferredHeight tall;
 * otherwise the icon sits alone at the centre. SelectionChanged and HoverChanged share the one
 * highlight view, switching its colour between the selected and hover colours.
 */
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Responsive;
using PeldaRia.UI;
using TMPro;
using UnityEngine;

namespace Sydenor.UI.ContentMenu.Buttons
{
    public class ContentMenuButton : BaseContentMenuButton, ISupportCompactHeight
    {
        protected virtual Color SelectIconColor => Colors.Design3.Button.Accent.Icon.Default;
        protected virtual Color HoverBackgroundColor => Colors.Design3.Background.Subtle;
        public override UIView NavigationTarget => SelectionView;

        public float CompactHeight => 64f;

        protected override void Initialize()
        {
            base.Initialize();

            SelectionView = CreateSelectionView();

            Image.Size = new Vector2(40f, 40f);

            Label.OverflowMode = TextOverflowModes.Ellipsis;

            // Applies the initial selection colours and highlight visibility.
            SelectionChanged();
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            if (label != null)
                label.Active = Height >= PreferredHeight;

            if (label == null || !label.Active)
            {
                Image.Center = Size * 0.5f;
            }
            else
            {
                // Icon, 8-pixel gap and label are centred as one block: at height 120 with a 40
                // icon and a 24 label, the block is 72, so the icon top is 24 and the label top
                // 72.
                var contentHeight = Label.Height + Image.Height + 8f;

                Image.Top = (Height - contentHeight) * 0.5f;
                Label.Top = Image.Bottom + 8f;

                Label.TrimWidth();
                Label.Width = Mathf.Min(label.Width, Width);

                Image.CenterX = Label.CenterX = Width * 0.5f;
            }

            SelectionView.Center = Image.Center;
        }

        protected override void SelectionChanged()
        {
            base.SelectionChanged();

            SelectionView.Active = Selected;
            SelectionView.BackgroundColor = SelectBackgroundColor;

            if (HasLabel) Label.Color = Selected ? SelectTextColor : DefaultTextColor;
            if (HasImage) Image.Color = Selected ? SelectIconColor : DefaultIconColor;
        }

        public override void HoverChanged(bool hoverActive)
        {
            base.HoverChanged(hoverActive);

            // A selected button keeps its selected highlight; hover only shows or hides the
            // highlight on unselected buttons.
            if (SelectionView == null || Selected) return;

            SelectionView.Active = hoverActive;
            SelectionView.BackgroundColor = HoverBackgroundColor;
        }

        protected virtual UIView CreateSelectionView()
        {
            var result = UIView.Create<UIView>(transform, "selectionView");

            result.Size = new Vector2(72f, 48f);
            result.BackgroundColor = SelectBackgroundColor;
            // An unbounded radius rounds the 72 × 48 highlight into a pill; as first sibling it
            // draws behind the icon.
            result.SetCornerRadius(float.MaxValue);
            result.Active = false;
            result.SetAsFirstSibling();

            return result;
        }
    }
}
