/*
 * Base tile for a small profile info panel: a muted 14-point title in the top-left corner on the
 * canvas background, at a fixed size of 188 by 84. Subclasses add their content below the title
 * and use the protected insets to line it up with the title.
 */
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.UserProfile.Info
{
    /// <summary>
    /// Базовая вьюха для отображения информации о наборе очков (опыт).
    /// </summary>
    public class BaseInfoView : UIView
    {
        private const float ReferenceWidth = 188;
        private const float ReferenceHeight = 84;
        protected const float HorizontalInset = 24;
        protected const float VerticalInset = 12;
        
        protected UILabel titleLabel;
        
        protected override void Initialize()
        {
            base.Initialize();
            BackgroundColor = Colors.Design3.Background.Canvas;
            titleLabel = LabelFactory.Design3.Create(
                transform,
                "titleLabel",
                LabelStyles.Text14,
                Colors.Design3.Text.Muted,
                null);
            Size = new Vector2(ReferenceWidth, ReferenceHeight);
        }

        public void SetTitle(string title)
        {
            titleLabel.Text = title;
            // A relayout is requested so the new text gets trimmed and positioned.
            NeedsLayoutChildren = true;
        }

        #region UIView

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            // Sizes the label to its text, then fixes its width to the view width minus both 24
            // insets, which is 140 at the reference width.
            titleLabel.TrimSize();
            titleLabel.Width = Width - HorizontalInset * 2;
            titleLabel.Position = new Vector2(HorizontalInset, VerticalInset);
        }
        #endregion
    }
}
