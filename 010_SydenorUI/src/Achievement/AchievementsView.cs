/*
 * Builds a fixed-width header bar with an uppercase title on the left and a "show more" button on
 * the right. Initialize creates both children. SetPreferredSize must run after it, because it
 * sizes the button first and derives the bar's height from the button. LayoutChildren then pins
 * the button to the right inset and centers the title vertically on the button's center line.
 */
using Sydenor.Backend.Translation;
using Sydenor.UI.Achievement.Tiles;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Content.ContainerViews;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Common.Views;
using PeldaRia.UI;
using PeldaRia.UI.Controller;

namespace Sydenor.UI.Achievement
{
    public class AchievementsView : UIView
    {
        private const float ReferenceWidth = 976f;

        private const int HorizontalInset = 32;
        private const int VerticalInset = 24;

        private UILabel titleLabel;
        public SimpleButton ShowAllButton { get; private set; }

        protected override void Initialize()
        {
            base.Initialize();
            BackgroundColor = Colors.Design3.Background.Canvas;

            titleLabel = LabelFactory.Design3.Create(transform, "titleLabel", LabelStyles.Uppercase24, Colors.Design3.Text.Default, I18n.Other.Get("profileAchievementsTitle"));
            ShowAllButton = ButtonFactory.Design3.Create(transform, "ShowAllButton", ButtonStyles.Secondary.Medium, I18n.Other.Get("profileBoxShowMoreButton"));
        }


        public void SetPreferredSize()
        {
            ShowAllButton.SetPreferredSize();

            Width = ReferenceWidth;
            // The button height plus the inset above and below it; a 48-tall button gives 48 + 24
            // * 2 = 96.
            Height = ShowAllButton.Height + VerticalInset * 2;
            NeedsLayoutChildren = true;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // Right is set to Width minus the inset, so the button's right edge sits 32 units in
            // from the bar's right edge.
            ShowAllButton.Right = Width - HorizontalInset;
            ShowAllButton.CenterY = Height / 2;

            titleLabel.TrimSize();
            titleLabel.Left = HorizontalInset;
            titleLabel.CenterY = ShowAllButton.CenterY;
        }
    }
}
