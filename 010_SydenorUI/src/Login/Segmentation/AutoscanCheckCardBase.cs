/*
 * A card that stacks an image, a circular numbered badge and a centred caption, all centred
 * horizontally in the card's width. Initialize creates the parts, Set fills them from text and a
 * texture resource path, and SetWidth plus LayoutChildren position them. Subclasses choose the
 * badge size and may override the image size, the caption's maximum font size and the caption trim
 * width.
 */
using Sydenor.UI.Common;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;
using UnityEngine;
using Color = UnityEngine.Color;

namespace Sydenor.UI.Login.Segmentation
{
    public abstract class AutoscanCheckCardBase : UIButton
    {
        private const int SideInset = 24;
        public UIImageLabel IconLeft;
        private UILabel answerLabel;
        public UIRawImage CardImage;


        protected override void Initialize()
        {
            base.Initialize();
            
            BackgroundColor = Colors.Clear;
            // Turning off the underlying Button component stops the card from reacting to clicks
            // while it keeps the UIButton view behaviour.
            ButtonComponent.enabled = false;

            CreateLeftIcon();

            CardImage = global::PeldaRia.UI.UIRect.Create<UIRawImage>(transform);
            CardImage.Size = CardImageSize;

            answerLabel = LabelFactory.Design3.Create(transform, "answerLabel", LabelStyles.Text28ExtraBold, Colors.Design3.Text.Default);
            answerLabel.Alignment = TextAnchor.MiddleCenter;
            answerLabel.FontSizeMax = AnswerLabelFontSize;
        }

        private void CreateLeftIcon()
        {
            IconLeft = global::PeldaRia.UI.UIRect.Create<UIImageLabel>(transform, nameof(IconLeft));
            LabelFactory.Design3.Style(IconLeft.Label, LabelStyles.Text28ExtraBold, Colors.Design3.Text.Default);

            IconLeft.BackgroundColor = Colors.Design3.Background.Subtle;
            IconLeft.Size = GetLeftIconSize();
            // A radius of float.MaxValue rounds the badge fully, which gives a circle when its
            // size is square.
            IconLeft.SetCornerRadius(float.MaxValue);
        }

        /// <summary>
        /// Loads the texture synchronously from Resources by path. The caption is trimmed here and
        /// then trimmed again with a width limit during layout.
        /// </summary>
        public void Set(string leftIconText, string rightIconPath, string answerText, string cardImagePath)
        {
            IconLeft.Text = leftIconText;
            CardImage.Texture = Resources.Load<Texture2D>(cardImagePath);
            answerLabel.Text = answerText;
            answerLabel.TrimSize();
            NeedsLayoutChildren = true;
        }

        /// <summary>
        /// Setting the width before layout lets the horizontal centring in LayoutChildren use the
        /// final width.
        /// </summary>
        public void SetWidth(float width)
        {
            Width = width;
            NeedsLayoutChildren = true;
        }
        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            CardImage.Top = 0f;
            CardImage.CenterX = Width / 2f;

            IconLeft.Label.TrimSize();
            IconLeft.CenterX = Width / 2f;
            // The badge sits 40 below the image; for example, a 280-high image puts the badge top
            // at 320.
            IconLeft.Top = CardImage.Bottom + 40f;
            
            // Trims the caption using AnswerLabelTrimSize as the limit (472 by default), then
            // places it SideInset (24) below the badge.
            answerLabel.TrimSize(AnswerLabelTrimSize);
            answerLabel.Top = IconLeft.Bottom + SideInset;
            answerLabel.CenterX = Width / 2f;
        }

        protected abstract Vector2 GetLeftIconSize();

        protected abstract Vector2 GetRightIconSize();

        protected abstract int GetFontSize();

        protected virtual float AnswerLabelFontSize => 28f;

        /// <summary>
        /// Defaults match the desktop card; the mobile card overrides the image size, the caption
        /// font size and the trim width.
        /// </summary>
        protected virtual Vector2 CardImageSize => new(352f, 280f);
        protected virtual float AnswerLabelTrimSize => 472f;
    }
}
