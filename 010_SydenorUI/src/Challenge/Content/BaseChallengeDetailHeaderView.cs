/*
 * A base header for challenge detail pages. It adds a challenge badge and a sunbeams effect behind
 * it to the progress header, and places the badge in the free space to the right of the main text
 * box.
 */
using PeldaRia.UI;
using UnityEngine;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Content.ContainerViews.DetailPage;
using Sydenor.UI.Common.Tiles.Widgets;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.ContentProvider.Model;

namespace Sydenor.UI.Challenge.Content
{
    public abstract class BaseChallengeDetailHeaderView<T> : ProgressDetailHeaderView<DetailPageHeaderContainer<T>> where T : BaseTileViewModel
    {
        private const float BadgeSize = 320f;
        private const float BadgeBoxSpacing = 48f;
        private const float SunbeamsSize = 600f;
        protected UICachedRawImageView badge;
        protected SunbeamsView sunbeams;
        private Texture defaultBadgeTexture;
        /// <summary>
        /// The placeholder texture is loaded from Resources on first use and reused on later calls.
        /// </summary>
        protected Texture DefaultBadge => defaultBadgeTexture ??= Resources.Load<Texture2D>("Images/Design3/Tiles/image-challenge-placehoder");

        protected override void Initialize()
        {
            base.Initialize();

            badge = UIRect.Create<UICachedRawImageView>(transform, nameof(badge));
            badge.Size = new Vector2(BadgeSize, BadgeSize);
            badge.Texture = DefaultBadge;
            badge.SetAsFirstSibling();

            sunbeams = UIRect.Create<SunbeamsView>(transform, nameof(sunbeams));
            // Moving sunbeams to first sibling after the badge puts the beams first and the badge
            // second, so the beams draw behind the badge.
            sunbeams.SetAsFirstSibling();
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            topText.TrimSize();
            badge.SetWidthPreserveAspect(BadgeSize);
            // The badge is centred vertically at half the main box's bottom-right y.
            badge.CenterY = MainBoxBottomRightCorner.y * 0.5f;
            // The badge is centred in the space left after the main box plus 48 spacing. For
            // example, HorizontalSpace 1600 and a box edge at 1000 leave 552 free, so CenterX =
            // 1000 + 48 + 276 = 1324.
            float usableExtraSpace = (HorizontalSpace - MainBoxBottomRightCorner.x) - BadgeBoxSpacing;
            badge.CenterX = MainBoxBottomRightCorner.x + BadgeBoxSpacing + usableExtraSpace / 2f;

            sunbeams.Size = new Vector2(SunbeamsSize, SunbeamsSize);
            // The sunbeams are a fixed 600 square sharing the badge's centre, so they stay aligned
            // whatever width the badge gets.
            sunbeams.Center = badge.Center;
        }
    }
}
