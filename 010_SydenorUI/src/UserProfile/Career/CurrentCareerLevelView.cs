/*
 * Shows the user's current career level on a 784 x 240 panel: a logo, the level name in a
 * caller-given color, the level number, and an optional "reached on" date line. Set fills
 * everything at once and requests layout. LayoutChildren scales both large labels with the panel
 * width, then fits the name between the logo and the number.
 */
using System;
using Sydenor.Backend.Career;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.UserProfile.Career
{
    public class CurrentCareerLevelView : UIView
    {
        public const int ReferenceWidth = 784;
        public const int ReferenceHeight = 240;

        private const int LogoSize = 160;
        private const int SideInset = 40;

        private UICachedRawImageView careerLevelImage;
        private UILabel careerLevelNameLabel;
        private UILabel careerLevelLabel;
        private UILabel careerInfoLabel;

        protected override void Initialize()
        {
            base.Initialize();

            Size = new Vector2(ReferenceWidth, ReferenceHeight);
            BackgroundColor = Colors.Design3.Background.Canvas;

            careerLevelImage = Create<UICachedRawImageView>(transform);
            careerLevelImage.name = nameof(careerLevelImage);
            careerLevelImage.Size = new Vector2(LogoSize, LogoSize);
            // Repaints the logo once it loads. The direct call that follows blanks it before any
            // URL is set.
            careerLevelImage.Loaded = UpdateCareerLevelImageColor;
            UpdateCareerLevelImageColor();

            careerLevelNameLabel = LabelFactory.Design3.Create(
                transform,
                nameof(careerLevelNameLabel),
                LabelStyles.Text56ExtraBoldUppercase,
                Colors.Design3.Text.Default
            );
            careerLevelNameLabel.Alignment = TextAnchor.MiddleLeft;
            // Wrapping lets the name break into lines when layout limits its width with
            // TrimSize(levelNameMaxWidth).
            careerLevelNameLabel.HorizontalOverflow = HorizontalWrapMode.Wrap;

            careerLevelLabel = LabelFactory.Design3.Create(
                transform,
                nameof(careerLevelLabel),
                LabelStyles.Text56ExtraBoldUppercase,
                Colors.Design3.Text.Default
            );
            careerLevelLabel.Alignment = TextAnchor.MiddleCenter;

            careerInfoLabel = LabelFactory.Design3.Create(
                transform,
                nameof(careerInfoLabel),
                LabelStyles.Text20Bold,
                Colors.Workouts.Light
            );
            careerInfoLabel.Alignment = TextAnchor.MiddleLeft;
            careerInfoLabel.HorizontalOverflow = HorizontalWrapMode.Wrap;
        }

        public void Set(
            string logoUrl,
            string levelName,
            int level,
            Color levelColor,
            DateTime? completionDateUtc)
        {
            careerLevelImage.Url = logoUrl;
            // A URL that has just changed is normally not loaded, so the logo is blanked until
            // Loaded fires.
            UpdateCareerLevelImageColor();

            careerLevelNameLabel.Text = levelName;
            careerLevelNameLabel.Color = levelColor;

            careerLevelLabel.Text = level.ToString();

            // A null date leaves the info line empty.
            if (completionDateUtc.HasValue)
            {
                var completionDate = CareerHelper.FormatDate(completionDateUtc.Value);
                careerInfoLabel.Text = string.Format(I18n.Other.Get("careerLevelReachedOn"), completionDate);
            }
            else
            {
                careerInfoLabel.Text = "";
            }

            NeedsLayoutChildren = true;
        }

        #region UI layout

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            careerLevelImage.Left = SideInset;
            careerLevelImage.CenterY = Height / 2;

            // The factor is clamped to 0.5 to 1, so the font size stays between 28 and 56. It is
            // 56 at the reference width or wider, and 28 at 392 or narrower.
            var currentLevelFontSize = (int) (Mathf.Clamp(Width / ReferenceWidth, 0.5f, 1.0f) * 56);
            careerLevelLabel.FontSize = currentLevelFontSize;
            careerLevelNameLabel.FontSize = currentLevelFontSize;
            careerLevelLabel.TrimSize();

            // This is where the name starts: 40 + 160 + 40 = 240 from the left edge.
            var careerLevelImageRight = careerLevelImage.Right + SideInset;
            var levelSpacing = 12.0f;
            // This leaves room for the number label, the 12 px gap and the right inset. At width
            // 784 with a number 60 wide, it gives 784 - 40 - 60 - 12 - 240 = 432.
            var levelNameMaxWidth =
                Width - SideInset - careerLevelLabel.Width - levelSpacing - careerLevelImageRight;

            // The name is first trimmed to its natural width and rewrapped only if it is too wide.
            // A short name keeps its own width, so the number follows right after it.
            careerLevelNameLabel.TrimSize();
            if (careerLevelNameLabel.Width > levelNameMaxWidth)
            {
                careerLevelNameLabel.TrimSize(levelNameMaxWidth);
            }

            careerLevelNameLabel.Left = careerLevelImageRight;
            // The center sits at 43% of the height, which is 103.2 at 240. This is above the
            // middle, leaving room for the info line below.
            careerLevelNameLabel.CenterY = 0.43f * Height;

            careerLevelLabel.Left = careerLevelNameLabel.Right + levelSpacing;
            careerLevelLabel.CenterY = careerLevelNameLabel.CenterY;

            var careerInfoLeft = careerLevelNameLabel.Left;
            // The info line wraps within the space from the name's left edge to the right inset.
            careerInfoLabel.TrimSize(Width - SideInset - careerInfoLeft);
            careerInfoLabel.Left = careerInfoLeft;
            careerInfoLabel.Top = careerLevelNameLabel.Bottom + 8;
        }

        #endregion UI layout

        private void UpdateCareerLevelImageColor()
        {
            if (careerLevelImage.IsLoaded)
            {
                careerLevelImage.Color = Color.white;
            }
            else
            {
                careerLevelImage.Texture = null;
                careerLevelImage.Color = BackgroundColor;
            }
        }
    }
}
