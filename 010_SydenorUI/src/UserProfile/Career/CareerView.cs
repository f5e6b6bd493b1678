/*
 * Builds a fixed-size profile card for career progress: the current and next level images, each
 * with an experience amount below it, a progress bar between them, and a line with the experience
 * still needed. Callers fill it through the Set methods. Each image's Loaded callback repaints it
 * once its download finishes. The details button calls whatever CareerDetailAction holds at click
 * time. SetLastMainLevelMode hides every next-level element, leaving only the current level.
 */
using System;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Workout.Common;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.UserProfile.Career
{
    public class CareerView : UIView
    {
        #region Constants

        private const float ReferenceWidth = 976;
        private const float ReferenceHeight = 348;

        #endregion Constants

        #region Properties

        public Action CareerDetailAction { get; set; }

        public Common.Buttons.SimpleButton DetailsButton { get; private set; }

        #endregion Properties

        #region Fields

        private UILabel titleLabel;
        private UICachedRawImageView currentLevelImage;
        private ExperienceView currentLevelExperienceView;
        private UICachedRawImageView nextLevelImage;
        private ExperienceView nextLevelExperienceView;
        private CareerProgressView careerProgressView;
        private UILabel experienceToNextLevelLabel;

        #endregion Fields

        #region UI creation

        protected override void Initialize()
        {
            base.Initialize();

            // Layout works from Width and Height, so the positions given in the comments below
            // hold at this 976 x 348 reference size.
            Size = new Vector2(ReferenceWidth, ReferenceHeight);

            BackgroundColor = Colors.Design3.Background.Canvas;

            titleLabel = LabelFactory.Design3.Create(
                transform,
                nameof(titleLabel),
                LabelStyles.Uppercase24,
                Colors.Design3.Text.Default,
                I18n.Other.Get("profileCareer")
            );

            // The lambda reads CareerDetailAction when the button is clicked, so the action can be
            // assigned or replaced after Initialize. While it is null, a click does nothing.
            DetailsButton = ButtonFactory.Design3.Create(
                transform,
                nameof(DetailsButton),
                ButtonStyles.Secondary.Medium,
                I18n.Other.Get("profileBoxShowMoreButton"),
                action: () => CareerDetailAction?.Invoke()
            );

            currentLevelImage = CreateLevelImage();
            currentLevelImage.name = nameof(currentLevelImage);
            // Runs after each load so the image gets its final tint. The direct call below blanks
            // the image before any URL is set.
            currentLevelImage.Loaded = () => UpdateCachedRawImageColor(currentLevelImage);
            UpdateCachedRawImageColor(currentLevelImage);

            currentLevelExperienceView = CreateCareerLevelExperienceView();
            currentLevelExperienceView.name = nameof(currentLevelExperienceView);

            nextLevelImage = CreateLevelImage();
            nextLevelImage.name = nameof(nextLevelImage);
            // UpdateCachedRawImageColor identifies the dimmed image by comparing it with the
            // nextLevelImage field, so the field must be assigned before this callback can fire.
            nextLevelImage.Loaded = () => UpdateCachedRawImageColor(nextLevelImage);
            UpdateCachedRawImageColor(nextLevelImage);

            nextLevelExperienceView = CreateCareerLevelExperienceView();
            nextLevelExperienceView.name = nameof(nextLevelExperienceView);

            careerProgressView = Create<CareerProgressView>(transform);
            careerProgressView.name = nameof(careerProgressView);

            experienceToNextLevelLabel = LabelFactory.Design3.Create(
                transform,
                nameof(experienceToNextLevelLabel),
                LabelStyles.Text20Bold,
                Colors.Design3.Text.Muted
            );
            // Rich text is enabled so tags inside the formatted, translated string are rendered
            // rather than shown as text.
            experienceToNextLevelLabel.RichText = true;
        }

        public void SetExperienceToNextLevel(int experienceToNextLevel)
        {
            // A positive amount such as 250 fills the translated format's placeholder. Zero or a
            // negative amount clears the label.
            if (experienceToNextLevel > 0)
            {
                experienceToNextLevelLabel.Text = string.Format(
                    I18n.Other.Get("experienceToNextLevel"),
                    experienceToNextLevel);
            }
            else
            {
                experienceToNextLevelLabel.Text = string.Empty;
            }

            // The label's width changes with its text, so it is resized here and the layout pass
            // is requested to center it again under the progress bar.
            experienceToNextLevelLabel.TrimSize();
            NeedsLayoutChildren = true;
        }

        public void SetCurrentMainLevelImage(string url)
        {
            // A new URL is normally not loaded yet, so the next call blanks the image until Loaded
            // repaints it.
            currentLevelImage.Url = url;
            UpdateCachedRawImageColor(currentLevelImage);
        }

        public void SetCurrentMainLevelExperience(int experience)
        {
            // The experience text can change width, so layout is requested to center it again
            // under its image.
            currentLevelExperienceView.Set(experience);
            NeedsLayoutChildren = true;
        }

        public void SetNextMainLevelImage(string url)
        {
            nextLevelImage.Url = url;
            UpdateCachedRawImageColor(nextLevelImage);
        }

        public void SetNextMainLevelExperience(int experience)
        {
            nextLevelExperienceView.Set(experience);
            NeedsLayoutChildren = true;
        }

        /// <summary>
        /// No layout request is needed because the bar's size depends only on this view's size.
        /// </summary>
        public void SetCareerProgress(float progress)
        {
            careerProgressView.SetValue(progress);
        }

        public void SetLastMainLevelMode(bool lastLevel)
        {
            // In last-level mode the label, next image, next experience and progress bar are
            // hidden together. The current level image and its experience stay visible.
            experienceToNextLevelLabel.Hidden = lastLevel;
            nextLevelImage.Hidden = lastLevel;
            nextLevelExperienceView.Hidden = lastLevel;
            careerProgressView.Hidden = lastLevel;
        }

        private UICachedRawImageView CreateLevelImage()
        {
            var levelImage = Create<UICachedRawImageView>(transform);
            levelImage.Size = new Vector2(120, 120);
            return levelImage;
        }

        private ExperienceView CreateCareerLevelExperienceView()
        {
            var experienceView = Create<ExperienceView>(transform);
            experienceView.SetStyle(PointsViewBase.StyleType.Normal);
            experienceView.SetIconLocation(PointsViewBase.IconLocation.Left);
            return experienceView;
        }

        /// <summary>
        /// A loaded image is drawn untinted white, and the next-level image at 48% opacity. An
        /// image that is not loaded has its texture cleared and is painted in the card's background
        /// color so it does not show.
        /// </summary>
        private void UpdateCachedRawImageColor(UICachedRawImageView image)
        {
            if (image.IsLoaded)
            {
                var color = Color.white;

                if (image == nextLevelImage)
                {
                    color.a = 0.48f;
                }

                image.Color = color;
            }
            else
            {
                image.Texture = null;
                image.Color = BackgroundColor;
            }
        }

        #endregion UI creation

        #region UI layout

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // At width 976 the button's right edge lands at 944. The title sits at x 32 and is
            // centered vertically on the button.
            DetailsButton.Right = Width - 32;
            DetailsButton.Top = 24;

            titleLabel.TrimSize();
            titleLabel.CenterY = DetailsButton.CenterY;
            titleLabel.Left = 32;

            currentLevelImage.Left = 64;
            currentLevelImage.Top = 120;

            // At the reference width the next image spans 792 to 912, mirroring the current image
            // at 64 to 184.
            nextLevelImage.Right = Width - 64;
            nextLevelImage.Top = currentLevelImage.Top;

            currentLevelExperienceView.TrimSize();
            currentLevelExperienceView.CenterX = currentLevelImage.CenterX;
            // Both experience views sit with their bottom 44 px above the card's edge, at 304 when
            // the height is 348.
            currentLevelExperienceView.Bottom = Height - 44;

            nextLevelExperienceView.TrimSize();
            nextLevelExperienceView.CenterX = nextLevelImage.CenterX;
            nextLevelExperienceView.Bottom = Height - 44;

            careerProgressView.Height = 16;
            // At the reference width this is 792 - 184 - 128 = 480. Centered at 488, the bar spans
            // 248 to 728, which leaves a 64 px gap to each image.
            careerProgressView.Width = nextLevelImage.Left - currentLevelImage.Right - 128;
            careerProgressView.CenterX = Width / 2;
            // The bar's vertical center matches the image center, at 120 + 60 = 180.
            careerProgressView.CenterY = currentLevelImage.CenterY;

            experienceToNextLevelLabel.CenterX = careerProgressView.CenterX;
            // The label is not resized here. Its size comes from the TrimSize call in
            // SetExperienceToNextLevel.
            experienceToNextLevelLabel.Top = careerProgressView.Bottom + 48;
        }

        #endregion UI layout
    }
}
