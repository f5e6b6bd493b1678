/*
 * Shows a points number next to an icon sprite whose resource path each subclass supplies, placed
 * as a horizontal pair whose order SetIconLocation picks. Initialize builds the label and the
 * image, then applies the Normal style. SetStyle, SetIconLocation and TrimSize only flag a
 * relayout, and LayoutChildren does the positioning. Set writes both the stored amount and the
 * label text. AnimateChange makes Update call Set every frame until its completion callback writes
 * the final value.
 */
using Sydenor.Backend.Career;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;
using PeldaRia.UI.Animations;
using UnityEngine;

namespace Sydenor.UI.Workout.Common
{
    public abstract class PointsViewBase : UIRect
    {
        private const int NormalFontSize = 20;
        private const int SmallFontSize = 16;
        private const int MediumFontSize = 18;
        private const int TinyFontSize = 14;
        private const int NormalIconSize = 32;
        private const int MediumIconSize = 24;
        private const int SmallIconSize = 16;
        private const int DefaultSpace = 8;

        private UILabel pointsLabel;
        private UIImage coinImage;
        /// <summary>
        /// Right puts the label first and the icon after it; Left reverses the pair in
        /// LayoutChildren.
        /// </summary>
        private IconLocation iconLocation = IconLocation.Right;

        /// <summary>
        /// Non-null only while AnimateChange is running; Update polls it each frame and the
        /// completion callback sets it back to null.
        /// </summary>
        private FloatAnimation changeAmountAnimation;
        /// <summary>
        /// Holds the last value passed to Set, so it also follows each animated frame;
        /// SetExperienceRange leaves it unchanged.
        /// </summary>
        private int amount;

        protected abstract string GetIconPath();

        public float Space { get; set; }

        public bool ShowSign { get; set; }

        public enum IconLocation
        {
            Left,
            Right
        }

        public enum StyleType
        {
            Normal,
            Small,
            Medium,
            Tiny
        }

        protected override void Initialize()
        {
            base.Initialize();

            pointsLabel = LabelFactory.Design3.Create(transform, "pointsLabel", LabelStyles.Text20Bold, GetDefaultColor());
            pointsLabel.Alignment = TextAnchor.MiddleRight;
            pointsLabel.EnableWordWrapping = false;

            coinImage = Create<UIImage>(transform);
            coinImage.name = "coinImage";
            coinImage.Sprite = Resources.Load<Sprite>(GetIconPath());
            coinImage.PreserveAspect = true;

            Space = DefaultSpace;

            // SetStyle writes to both the label and the image, so it can only run once both exist.
            SetStyle(StyleType.Normal);
        }

        protected virtual Color GetDefaultColor()
        {
            return Colors.Design3.Text.Default;
        }

        public void SetIconLocation(IconLocation location)
        {
            iconLocation = location;
            NeedsLayoutChildren = true;
        }

        public void SetStyle(StyleType style)
        {
            pointsLabel.FontSize = GetFontSize(style);

            var iconSize = GetIconSize(style);
            coinImage.Size = new Vector2(iconSize, iconSize);

            NeedsLayoutChildren = true;
        }

        public void Set(int amount)
        {
            this.amount = amount;
            pointsLabel.Text = FormatPoints(amount);
        }

        protected override void Update()
        {
            base.Update();

            if (changeAmountAnimation != null)
            {
                // The animated value is truncated toward zero, so 41.7 shows as 41; the exact
                // final value comes from the completion callback.
                Set((int)(float)changeAmountAnimation.GetValue());
            }
        }

        public void AnimateChange(int newAmount)
        {
            // Starts from the current amount, so a call made mid-animation continues from the
            // number on screen rather than from the old target. The new animation replaces any
            // running one, and its callback writes newAmount exactly.
            changeAmountAnimation = new FloatAnimation(amount, newAmount, 1f, () =>
            {
                changeAmountAnimation = null;
                Set(newAmount);
            });
        }

        public void SetExperienceRange(int rangeFrom, int rangeTo)
        {
            // Changes only the text; amount keeps its last value, so a later AnimateChange starts
            // from that value, not from the range.
            pointsLabel.Text = $"{FormatPoints(rangeFrom)} - {FormatPoints(rangeTo)}";
        }

        public void SetColor(Color color)
        {
            pointsLabel.Color = color;
        }

        public void TrimSize()
        {
            // The label is trimmed first so its width is final. Example: a 40-wide label, Space 8
            // and a 32-wide icon give width 80, and the height is the taller of the two.
            pointsLabel.TrimSize();

            float width = pointsLabel.Width + Space + coinImage.Width;
            float height = Mathf.Max(pointsLabel.Height, coinImage.Height);

            Size = new Vector2(width, height);
            NeedsLayoutChildren = true;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // Both branches centre the first item on this view's height and align the second item
            // to the first one's centre, with a gap of Space between them.
            if (iconLocation == IconLocation.Right)
            {
                pointsLabel.Left = 0;
                pointsLabel.CenterY = Height / 2;

                coinImage.Left = pointsLabel.Right + Space;
                coinImage.CenterY = pointsLabel.CenterY;
            }
            else
            {
                coinImage.Left = 0;
                coinImage.CenterY = Height / 2;

                pointsLabel.Left = coinImage.Right + Space;
                pointsLabel.CenterY = coinImage.CenterY;
            }
        }

        /// <summary>
        /// Unknown enum values fall back to the Normal size, both here and in GetIconSize.
        /// </summary>
        private static int GetFontSize(StyleType style)
        {
            switch (style)
            {
                case StyleType.Normal: return NormalFontSize;
                case StyleType.Small: return SmallFontSize;
                case StyleType.Medium: return MediumFontSize;
                case StyleType.Tiny: return TinyFontSize;
                default: return NormalFontSize;
            }
        }

        private static int GetIconSize(StyleType style)
        {
            switch (style)
            {
                case StyleType.Normal: return NormalIconSize;
                case StyleType.Small: return SmallIconSize;
                case StyleType.Medium: return MediumIconSize;
                // Tiny reuses the small icon size of 16, while its font size is 14.
                case StyleType.Tiny: return SmallIconSize;
                default: return NormalIconSize;
            }
        }

        private string FormatPoints(int value)
        {
            // The plus sign is added whenever ShowSign is set, whatever the value is.
            return (ShowSign ? "+" : string.Empty) + CareerHelper.FormatExperience(value);
        }
    }
}
