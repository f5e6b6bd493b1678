/*
 * One onboarding page shows a full-height illustration placed at the page origin, with a title and
 * subtitle stacked towards the right, over a background texture. Initialize creates the controls
 * and SetData fills them and flags a relayout. LayoutChildren then sizes and places everything
 * from the page's current width and height.
 */
namespace Sydenor.UI.Login.Onboarding
{
    using Common.Consts;
    using Common.Factories;
    using Common.Styles;
    using global::PeldaRia.UI;
    using UnityEngine;

    public class LoginOnboardingPage : UIView
    {
        private const string BackgroundImagePath = "Images/Design3/background";
        
        private UIRawImage backgroundImage;

        protected UIRawImage image;
        private UILabel titleLabel;
        private UILabel subTitleLabel;

        protected override void Initialize()
        {
            base.Initialize();

            // The background is created first and sent to the back, so later children draw over
            // it. Because the method is virtual, layout also copes with a subclass that leaves
            // backgroundImage null.
            CreateBackgroundImage();

            image = Create<UIRawImage>(transform, name);

            titleLabel = LabelFactory.Design3.Create(transform, "titleLabel", 
                LabelStyles.Display72, Color.white);
            titleLabel.Alignment = TextAnchor.MiddleLeft;

            subTitleLabel = LabelFactory.Design3.Create(transform, "subTitleLabel", 
                LabelStyles.Text32Bold, Colors.Design3.Text.Muted);
            subTitleLabel.Alignment = TextAnchor.MiddleLeft;
        }

        public void SetData(string imagePath, string title, string subTitle)
        {
            image.Texture = Resources.Load<Texture>(imagePath);
            titleLabel.Text = title;
            subTitleLabel.Text = subTitle;
            
            // Flag that layout should be updated on update
            NeedsLayoutChildren = true;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            
            Size = new Vector2(Width, Height);
            
            if (backgroundImage != null)
            {
                backgroundImage.Size = Size;
                backgroundImage.Position = Vector2.zero;
            }

            image.SetHeightPreserveAspect(Height);
            image.Position = Vector2.zero;
            
            // The labels are sized first because the centring below reads their heights.
            subTitleLabel.TrimSize(696);
            titleLabel.TrimSize(696);
            // The title, a 32 gap and the subtitle are centred as one block. For a page 1080 high
            // with a title 90 high and a subtitle 40 high, the title top is (1080 - 162) / 2 = 459
            // and the subtitle top is 459 + 90 + 32 = 581.
            titleLabel.Top = (Height - (titleLabel.Height + subTitleLabel.Height + 32)) / 2;
            titleLabel.Right = Width - 168;
            // The title's right edge is fixed 168 in from the page edge, and the subtitle shares
            // the title's left edge.
            subTitleLabel.Left = titleLabel.Left;
            subTitleLabel.Top = titleLabel.Bottom + 32;
        }

        protected virtual void CreateBackgroundImage()
        {
            backgroundImage = Create<UIRawImage>(transform, "backgroundImage");
            backgroundImage.Texture = Resources.Load<Texture>(BackgroundImagePath);
            backgroundImage.SetAsFirstSibling();
        }
    }
}
