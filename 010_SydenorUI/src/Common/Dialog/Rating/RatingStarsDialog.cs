/*
 * Opens the rating flow with a logo, a title and a message, a row of star buttons labelled at each
 * end, and a "not now" button. A rating change from the star widget goes to
 * RatingController.ShowFeedback, which closes this dialog. The cancel button declines rating.
 * Navigation links the stars in a row, each leading down to the cancel button.
 */
using System.Linq;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Common.Rating;
using Sydenor.UI.Common.Styles;
using PeldaRia.Analytics;
using PeldaRia.UI;
using PeldaRia.UI.Dialogs;
using UnityEngine;

namespace Sydenor.UI.Common.Dialog.Rating
{
    public class RatingStarsDialog : Design3Dialog
    {
        private RatingController controller;

        private RatingWidgetView ratingView;
        private UIView roundedWrapper;
        private UIRawImage sydenorLogo;
        private UILabel veryBadLabel;
        private UILabel veryGoodLabel;

        private SimpleButton declineButton;

        private const string SydenorLogoPath = "Images/AppIcons/app_icon_128x128";

        protected override void Awake()
        {
            base.Awake();
            // The controller is added as a component on this dialog, and the button callbacks pass
            // the dialog to it to close.
            controller = AddComponent<RatingController>();
        }

        protected override void Initialize()
        {
            base.Initialize();
            sydenorLogo = UIRect.Create<UIRawImage>(transform, "sydenorLogo");
            sydenorLogo.Texture = Resources.Load<Texture2D>(SydenorLogoPath);
            sydenorLogo.Size = new Vector2(144f, 144f);

            SetTitle(I18n.Get("RatingTitle"));
            SetMessage(I18n.Get("RatingDescription"));
            messageLabel.HorizontalAlignment = TMPro.HorizontalAlignmentOptions.Center;

            ratingView = UIRect.Create<RatingWidgetView>(transform);
            ratingView.name = "RatingView";
            ratingView.SetIconSize(new Vector2(80f, 80f));
            // Every rating change reported by the widget goes on to ShowFeedback.
            ratingView.RatingChangedAction = RatingChangedAction;

            veryBadLabel = LabelFactory.Design3.Create(transform, "veryBadLabel", LabelStyles.Text24Bold.With(alignment: TextAnchor.MiddleCenter), Colors.Design3.Text.Muted, I18n.Get("RatingVeryBad"));
            veryGoodLabel = LabelFactory.Design3.Create(transform, "veryGoodLabel", LabelStyles.Text24Bold.With(alignment: TextAnchor.MiddleCenter), Colors.Design3.Text.Muted, I18n.Get("RatingVeryGood"));

            declineButton = AddButton(I18n.Get("RatingNotNow"), DialogActionStyle.Cancel, () => { controller.NotNow(this); });
            ButtonFactory.Design3.Style(declineButton, ButtonStyles.Tertiary.XLarge);
        }

        public override void SetPreferredSize()
        {
            base.SetPreferredSize();
            // Adds the star row, the logo and three spacings to the base height, covering the gaps
            // above and below the added elements.
            Height += ratingView.Height + sydenorLogo.Height + VerticalSpacing * 3f;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // The end labels are sized to their text before they are placed against the star row's
            // edges.
            veryGoodLabel.TrimSize();
            veryBadLabel.TrimSize();

            sydenorLogo.Top = 40f;
            sydenorLogo.CenterX = titleLabel.CenterX;

            titleLabel.Top = sydenorLogo.Bottom + 40f;

            messageLabel.Top = titleLabel.Bottom + 20f;
            messageLabel.CenterX = titleLabel.CenterX;

            // The star row gets a fixed 464 by 80 size and is centred under the message.
            ratingView.Size = new Vector2(464f, 80f);
            ratingView.Top = messageLabel.Bottom + VerticalSpacing;
            ratingView.Left = 0f;

            ratingView.CenterX = titleLabel.CenterX;

            // The low-end label sits 8 units under the row's left edge, and the high-end label
            // shares its vertical centre at the row's right edge.
            veryBadLabel.Top = ratingView.Bottom + 8f;
            veryBadLabel.Left = ratingView.Left;

            veryGoodLabel.CenterY = veryBadLabel.CenterY;
            veryGoodLabel.Right = ratingView.Right;
        }

        private void RatingChangedAction(int rating)
        {
            controller.ShowFeedback(this, rating);
        }

        public override void UpdateNavigation(UINavigation navigation)
        {
            base.UpdateNavigation(navigation);

            var declineButtonNode = navigation.Add(declineButton.ButtonComponent);
            // Adds one node per star button, in the widget's order.
            var ratingButtonNodes = ratingView.Buttons.Select(button => navigation.Add(button)).ToList();

            navigation.Default = ratingButtonNodes.First();

            // Links the inner stars to their neighbours. With five buttons, indexes 1 to 3 get
            // Left, Right and Down here, while the first and last are linked after the loop. At
            // least two buttons are needed for the end links.
            for (var index = 1; index < ratingButtonNodes.Count - 1; index++)
            {
                ratingButtonNodes[index].Left(ratingButtonNodes[index - 1]).Right(ratingButtonNodes[index + 1]);
                ratingButtonNodes[index].Down(declineButtonNode);
            }

            ratingButtonNodes.First().Right(ratingButtonNodes[1]).Down(declineButtonNode);
            ratingButtonNodes.Last().Left(ratingButtonNodes[ratingButtonNodes.Count - 2]).Down(declineButtonNode);

            // Up from the cancel button always goes to the first star.
            declineButtonNode.Up(ratingButtonNodes.First());

            navigation.UpdateTopology();
        }
    }
}
