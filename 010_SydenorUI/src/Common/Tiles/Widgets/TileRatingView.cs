/*
 * Shows a rating as five star images in a row, each full, half or empty. Star sprites load once
 * into static fields shared by every instance. Stars are created in Initialize, SetRating swaps
 * their sprites, and TrimSize plus LayoutChildren size and place them.
 */
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;
using PeldaRia.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Sydenor.UI.Common.Tiles.Widgets
{
    public class TileRatingView : UIView
    {
        private static Sprite starSpriteFull;
        private static Sprite starSpriteEmpty;
        private static Sprite starSpriteHalf;

        private readonly UIImage[] stars = new UIImage[5];

        private Color color = Colors.Design3.NonContextual.JonquilYellow.Default;
        private float iconSize = 20;

        protected const int Spacing = 4;

        /// <summary>
        /// Only flags layout; LayoutChildren does not resize stars, so TrimSize must follow for the
        /// new size to reach the images.
        /// </summary>
        public void SetIconSize(float size)
        {
            iconSize = size;
            NeedsLayoutChildren = true;
        }

        protected override void Initialize()
        {
            base.Initialize();

            starSpriteFull ??= Resources.Load<Sprite>("Images/Design3/icon-star_full");
            starSpriteEmpty ??= Resources.Load<Sprite>("Images/Design3/icon-star-outline");
            starSpriteHalf ??= Resources.Load<Sprite>("Images/Design3/icon-star_half");


            for (var i = 0; i < stars.Length; i++)
            {
                var star = Create<UIImage>(transform);
                star.Sprite = starSpriteEmpty;
                star.Color = color;
                star.Size = new Vector2(iconSize, iconSize);
                stars[i] = star;
            }
        }

        public void SetRating(float rating)
        {
            // Counts half stars, so star i is full when at least 2 halves remain for it. Example:
            // 3.7 gives 7, so stars 0–2 are full, star 3 is half and star 4 is empty; 2.25 gives
            // 4.5, which rounds to even 4 for two full stars.
            var starHalfs = Mathf.RoundToInt(rating * 2);
            for (var i = 0; i < stars.Length; i++)
            {
                var starIndex = starHalfs - i * 2;
                var star = stars[i];

                star.Sprite = starIndex switch
                {
                    <= 0 => starSpriteEmpty,
                    1 => starSpriteHalf,
                    _ => starSpriteFull
                };
            }
        }

        public void TrimSize()
        {
            stars.ForEach(x => x.Size = new Vector2(iconSize, iconSize));
            Height = iconSize;
            // Five icons and four gaps: size 20 gives 116.
            Width = iconSize * 5 + (Spacing * 4);
            NeedsLayoutChildren = true;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            var x = 0f;

            for (var i = 0; i < stars.Length; i++)
            {
                stars[i].Top = 0;
                stars[i].Left = x;
                x += iconSize + Spacing;
            }
        }
    }
}
