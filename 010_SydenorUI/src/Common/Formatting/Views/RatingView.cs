/*
 * Shows a five-star rating row followed by the numeric value and an optional count. Initialize
 * builds the labels and star images once. Set picks a full, half or empty sprite for each star and
 * refreshes the texts. LayoutChildren then places the stars, value and count from left to right.
 */
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Common.Formatting.Views
{
    public class RatingView : UIRect
    {
        /// <summary>
        /// The star sprites are static, loaded on the first Initialize and shared by every
        /// instance.
        /// </summary>
        static Sprite starSpriteFull = null;
        static Sprite starSpriteEmpty = null;
        static Sprite starSpriteHalf = null;

        const int StarCount = 5;
        const float NumberIndent = 16f;
        const int StarSize = 32;

        Color color = Colors.Design3.NonContextual.JonquilYellow.Default;

        UILabel valueLabel;
        UILabel countLabel;
        readonly UIImage[] stars = new UIImage[StarCount];

        protected override void Initialize()
        {
            base.Initialize();

            if (starSpriteFull == null) { starSpriteFull = Resources.Load<Sprite>("Images/Design3/icon-star_full"); }
            if (starSpriteEmpty == null) { starSpriteEmpty = Resources.Load<Sprite>("Images/Design3/icon-star-outline"); }
            if (starSpriteHalf == null) { starSpriteHalf = Resources.Load<Sprite>("Images/Design3/icon-star_half"); }

            // A dash shows until Set is called.
            valueLabel = LabelFactory.Design3.Create(transform, "valueLabel", LabelStyles.Text24Bold, color, "-");
            valueLabel.EnableWordWrapping = false;

            for (var i = 0; i < stars.Length; i++)
            {
                var uiImage = UIRect.Create<UIImage>(transform);
                uiImage.Sprite = starSpriteEmpty;
                uiImage.Color = color;
                uiImage.Size = new Vector2(32f, 32f);
                stars[i] = uiImage;
            }

            countLabel = LabelFactory.Design3.Create(transform, "countLabel", LabelStyles.Text24, Colors.Design3.Text.Subtle);
            // The count label stays hidden unless Set receives a count.
            countLabel.Active = false;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // Stars are laid out from the left edge and centered vertically. With a height of 48,
            // the 32-pixel stars get an offset of 8.
            GridLayout.LayoutGroup(stars, new Vector2(0f, (Height - 32f) * 0.5f), 0f, 0f);
            valueLabel.TrimSize();
            countLabel.TrimSize();

            valueLabel.CenterY = countLabel.CenterY = Height * 0.5f;
            // The value label sits 16 right of the last star, and the count 16 right of the value.
            // Both labels are trimmed first, so these offsets use their current widths.
            valueLabel.Left = stars[stars.Length - 1].Right + 16f;
            countLabel.Left = valueLabel.Right + 16f;
        }

        public void Set(float rating, int? count = null)
        {
            // The rating is counted in half stars, so 3.7 becomes 7.
            var iterationCount = Mathf.RoundToInt(rating * 2f);

            for (var i = 0; i < stars.Length; i++)
            {
                // This is the number of half stars left for star i. For 7 the stars get 7, 5, 3, 1
                // and -1, giving three full, one half and one empty.
                var value = iterationCount - (i * 2);

                if (value <= 0)
                {
                    stars[i].Sprite = starSpriteEmpty;
                }
                else if (value == 1)
                {
                    stars[i].Sprite = starSpriteHalf;
                }
                else
                {
                    stars[i].Sprite = starSpriteFull;
                }
            }

            // The text shows one decimal of the raw rating, not the half-star rounding.
            valueLabel.Text = rating.ToString("F1");
            countLabel.Active = count.HasValue;

            if (count != null)
            {
                // A count of 12 reads "(12x)".
                countLabel.Text = "(" + count.Value + "x)";
            }

            // Text widths may have changed, so the labels must be placed again.
            NeedsLayoutChildren = true;
        }
    }
}
