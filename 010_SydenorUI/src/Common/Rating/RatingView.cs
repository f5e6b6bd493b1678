/*
 * RatingView builds five star images as its children in Initialize and sizes each to half its
 * sprite's native size. TrimSize then fits the view around them, leaving four gaps of Space
 * between the stars. LayoutChildren spreads the stars evenly across the current width and centers
 * them vertically, and SetRating tints the first N stars. InteractiveRatingView adds a rounded
 * corner, a hover pointer and a Button to each star. A click reports the star's 1-based position
 * through RatingChangedAction and then shows that rating. Stars are looked up by child index, so
 * the view's first five children must be the star images.
 */
using Sydenor.UI.Common;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Sys.RemoteAnalytics;
using UnityEngine;
using PeldaRia.UI;
using UnityEngine.UI;

namespace Sydenor.UI.Common.Rating
{
    public class InteractiveRatingView: RatingView
    {
        protected override int Space => 30;
        protected override string StarPath => "Images/Design3/bigicon-star";
        public System.Action<int> RatingChangedAction { get; set; }
        /// <summary>
        /// Holds one button per star, filled by Initialize at the star's index.
        /// </summary>
        public Button[] Buttons { get; private set; } = new Button[MaxRating];
        
        /// <summary>
        /// Resizes every star, then recomputes the view's own bounds from the first star so the
        /// view's size follows the new star size.
        /// </summary>
        public void SetIconSize(Vector2 size)
        {
            for (var i = 0; i < MaxRating; i++)
            {
                var star = GetStarImage(i);
                star.Size = size;
            }
            TrimSize();
        }

        protected override void Initialize()
        {
            base.Initialize();
            for (var i = 0; i < MaxRating; i++)
            {
                var image = GetStarImage(i);
                // A radius of half the height gives each star fully rounded ends.
                image.SetCornerRadius(image.Height / 2);
                image.AddComponent<MouseOverPointer>();
                var button = image.AddComponent<Button>();
                // The index is looked up from the star's child position at click time rather than
                // taken from the loop variable. Adding 1 turns it into a rating, so the third star
                // gives index 2 and rating 3; the callback runs before the stars are recolored.
                button.onClick.AddListener(() => RatingChangedAction?.Invoke(GetIndex(image.transform) + 1));
                button.onClick.AddListener(() => SetRating(GetIndex(image.transform) + 1));
                button.name = $"ratebutton_{i + 1}";
                button.AddAddressableButtonAnalytics();
                Buttons[i] = button;
            }
        }

        /// <summary>
        /// Returns -1 when t is not a direct child, which would make a click report rating 0 and
        /// unset every star.
        /// </summary>
        private int GetIndex(Transform t)
        {
            for (var i = 0; i < transform.childCount; i++)
            {
                if (transform.GetChild(i) == t)
                {
                    return i;
                }
            }

            return -1;
        }
    }

    public class RatingView : UIRect
    {
        public const int MaxRating = 5;
        protected virtual string StarPath => "Images/Icons/icon-star";
        protected virtual string HoveredStarPath => null;

        protected virtual int Space { get; } = 4;

        private static readonly Color SetColor = Colors.Yellow;
        private static readonly Color UnsetColor = Colors.White;

        protected override void Initialize()
        {
            base.Initialize();
            for (var i = 0; i < MaxRating; i++)
            {
                var star = Create<UIImageView>(transform, null);
                star.name = "starImage";
                star.Image.Sprite = Resources.Load<Sprite>(StarPath);
                star.Image.Size = star.Image.NativeSize / 2;
                star.Size = star.Image.NativeSize / 2;
            }

            TrimSize();
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            var starWidth = GetStarImage(0).Width;
            var starsWidth = MaxRating * starWidth;
            // Five stars leave four gaps. For example, with a star width of 20 and a Width of 116
            // (TrimSize with Space 4), the gap is 4 and the left edges fall at 0, 24, 48, 72 and
            // 96.
            var between = (Width - starsWidth) / 4;
            
            for (var i = 0; i < MaxRating; i++)
            {
                var star = GetStarImage(i);
                star.Left = i * (starWidth + between);
                star.CenterY = 0.5f * Height;
            }
        }

        public void TrimSize()
        {
            var star = GetStarImage(0);
            Height = star.Height;
            // With the base Space of 4 the width is five stars plus 16; the interactive view's
            // Space of 30 adds 120.
            Width = MaxRating * star.Width + 4 * Space;
        }

        public void SetRating(int rating)
        {
            for (var i = 0; i < MaxRating; i++)
            {
                var image = GetStarImage(i);
                // A rating of 3 colors indices 0 to 2 yellow and the rest white; 0 or less leaves
                // every star white, and above 5 makes every star yellow.
                image.Color = i < rating ? SetColor : UnsetColor;
                // Both classes shown leave HoveredStarPath null, so for them only the tint
                // changes.
                if (HoveredStarPath != null)
                {
                    image.Image.Sprite = i < rating ? Resources.Load<Sprite>(HoveredStarPath) : Resources.Load<Sprite>(StarPath);
                }
            }
        }

        protected UIImageView GetStarImage(int index)
        {
            return transform.GetChild(index).GetComponent<UIImageView>();
        }
    }
}
