/*
 * Draws a row of five star images that SetRating fills from the left, based on an integer score
 * divided by 20. Initialize creates the stars as children, and every later method reaches them by
 * child index through GetIcon. Setting IconSize resizes the stars and flags a relayout. Setting
 * either colour repaints each star according to the sprite it currently holds.
 */
using System;
using Sydenor.UI.Common.Consts;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Workout.Common
{
    public class RatingView : UIRect
    {
        private const string BaseIconPath = "Images/Workouts/Icons/icon-star-base";
        private const string FillIconPath = "Images/Workouts/Icons/icon-star-filled";

        protected const int MinRating = 1;
        protected const int MaxRating = 5;

        private const int DefaultIconSize = 16;
        private const int DefaultSpacing = 0;

        /// <summary>
        /// These are the unfilled and filled star colours; changing them after Initialize goes
        /// through SetColors.
        /// </summary>
        private Color baseColor = Colors.Workouts.Light;
        private Color fillColor = Colors.Workouts.Jonquil;

        private Sprite baseSprite;
        private Sprite fillSprite;

        private Vector2 iconSize = new Vector2(DefaultIconSize, DefaultIconSize);
        private int spacing;

        public Vector2 IconSize
        {
            get => iconSize;
            set { iconSize = value; UpdateIconSize(); }
        }

        public int Spacing
        {
            get => spacing;
            set { spacing = value; NeedsLayoutChildren = true; }
        }

        public Color BaseColor
        {
            get => baseColor;
            set { baseColor = value; SetColors(); }
        }

        public Color FillColor
        {
            get => fillColor;
            set { fillColor = value; SetColors(); }
        }

        protected override void Initialize()
        {
            base.Initialize();

            baseSprite = Resources.Load<Sprite>(BaseIconPath);
            fillSprite = Resources.Load<Sprite>(FillIconPath);

            // GetIcon reads the stars by child index, so these five must stay the first children
            // of this transform.
            for (int i = 0; i < MaxRating; i++)
            {
                UIImage icon = Create<UIImage>(transform);

                icon.Sprite = baseSprite;
                icon.Color = baseColor;
                icon.Size = IconSize;
            }
        }

        public void SetRating(int rating)
        {
            // This is integer division. A score of 73 gives 3 filled stars. A score of 10 gives 0,
            // which is raised to 1. A score of 120 gives 6, which is capped at 5. At least one
            // star is therefore always filled.
            rating /= 20;

            rating = Math.Max(rating, MinRating);
            rating = Math.Min(rating, MaxRating);

            for (int i = 0; i < MaxRating; i++)
            {
                UIImage item = GetIcon(i);

                item.Sprite = i < rating ? fillSprite : baseSprite;
                item.Color = i < rating ? fillColor : baseColor;
            }
        }

        public void TrimSize()
        {
            Height = IconSize.y;
            // Five icons plus four gaps: with 16-wide icons and Spacing 2, the width is 80 + 8 =
            // 88.
            Width = IconSize.x * MaxRating + Spacing * (MaxRating - 1);
        }

        private void UpdateIconSize()
        {
            for (int i = 0; i < MaxRating; i++)
            {
                UIImage icon = GetIcon(i);
                icon.Size = IconSize;
            }

            NeedsLayoutChildren = true;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            float offsetX = 0f;

            for (int i = 0; i < MaxRating; i++)
            {
                UIRect icon = GetIcon(i);
                icon.Left = offsetX;
                // Each star starts Spacing after the previous star's right edge.
                offsetX = icon.Right + Spacing;
            }
        }

        private void SetColors()
        {
            for (int i = 0; i < MaxRating; i++)
            {
                UIImage icon = GetIcon(i);
                // The fill state is read back from the sprite, so the colours follow the last
                // SetRating without storing the rating.
                icon.Color = icon.Sprite == baseSprite ? BaseColor : FillColor;
            }
        }

        protected UIImage GetIcon(int index)
        {
            // This assumes the child at the given index is a star that carries a UIImage.
            return transform.GetChild(index).GetComponent<UIImage>();
        }
    }
}
