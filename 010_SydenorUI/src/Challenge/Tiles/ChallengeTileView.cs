/*
 * Draws a challenge tile from a ChallengeTileContainer: a badge image, an optional reward image
 * with an orange reward tag, sunbeams for completed challenges, status tags, attributes and a
 * progress bar. Initialize builds every child view once. Set fills them from one challenge and
 * sets NeedsLayoutChildren. LayoutChildren then applies visibility and places the images, progress
 * bar and reward tag, with sizes and insets chosen by the LargeTile and MediumTile flags. The
 * showReward flag, set in Set, controls both the reward visibility and which layout branch is
 * used.
 */
using Sydenor.Backend.Achievement;
using Sydenor.Backend.Challenge.Content;
using Sydenor.Backend.Challenge.Content.Container;
using Sydenor.Backend.Challenge.Models;
using Sydenor.Backend.Translation;
using Sydenor.UI.Challenge.Common;
using Sydenor.UI.Challenge.Content;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Formatting;
using Sydenor.UI.Common.Tiles;
using Sydenor.UI.Common.Tiles.Utils;
using Sydenor.UI.Common.Tiles.Widgets;
using PeldaRia.UI;
using PeldaRia.Utils.Drawing;
using PeldaRia.Utils.Units;
using UnityEngine;

namespace Sydenor.UI.Challenge.Tiles
{
    public class ChallengeTileView : AdvancedTileView, ISettableTile<ChallengeTileContainer>
    {
        /// <summary>
        /// Shared by all tile instances and filled lazily by the properties below, so each texture
        /// is loaded or built at most once.
        /// </summary>
        private static Texture defaultBadgeTexture;
        private static Texture defaultBlurredBackgroundTexture;
        private static Texture rewardTagGradientTexture;

        /// <summary>
        /// Builds a 256x1 horizontal strip in the dark ink blue colour, with alpha 0 at both ends
        /// and 0.72 between the 0.2 and 0.8 markers, used behind the reward tag text.
        /// </summary>
        private static Texture2D CreateRewardTagGradient()
        {
            Color opaque = Colors.Design3.NonContextual.DarkInkBlue.Default;
            Color[] colors =
            {
                opaque.WithAlpha(0f),
                opaque.WithAlpha(0.72f),
                opaque.WithAlpha(0.72f),
                opaque.WithAlpha(0f)
            };
            float[] alphaMarkers = { 0f, 0.2f, 0.8f, 1f };
            return Graphics2DUtils.CreateHorizontalLinearGradientTexture(256, 1, colors, alphaMarkers, 0f, 1f);
        }

        private static Texture DefaultBadge => defaultBadgeTexture ??= Resources.Load<Texture2D>("Images/Design3/Tiles/image-challenge-placehoder");
        /// <summary>
        /// Depends on DefaultBadge, so reading this also loads the placeholder badge if it has not
        /// been loaded yet.
        /// </summary>
        private static Texture DefaultBackground => defaultBlurredBackgroundTexture ??= TextureBlur.GetBlurredTexture(DefaultBadge, new Vector2Int(100, 100), 5);
        private static Texture RewardTagGradient => rewardTagGradientTexture ??= CreateRewardTagGradient();
        
        private const float RewardTagSpacing = 4f;
        private const float RewardTagHorizontalPadding = 16f;
        private const float RewardTagHeight = 28f;
        
        private TileTagView joinedTag;
        private TileTagView completedTag;
        private TileTagView comingSoonTag;

        private UIRect joinedRidersAttributeView;
        private UIRect progressAttributeView;

        protected UICachedRawImageView badgeImage;
        protected UICachedRawImageView rewardImage;
        protected UIRawImageView rewardTagBackground;
        protected UILabel rewardTagLabel;
        protected SunbeamsView sunbeams;
        protected ChallengeProgressBarView ProgressBarView;
        private bool contentReady = false;
        private bool showReward;

        /// <summary>
        /// Badge and reward widths by tile size; the height follows from SetWidthPreserveAspect in
        /// the layout methods.
        /// </summary>
        private float BadgeSize => LargeTile ? 220 : MediumTile ? 180 : 120;
        private float RewardSize => LargeTile ? 160 : MediumTile ? 144 : 90;

        // How much lower the axis should be compared to the tile axis.
        private float BadgeAxisTopInset => LargeTile ? 282f : MediumTile ? 154f : 108f;
        /// <summary>
        /// Same meaning as BadgeAxisTopInset, but for the reward image's vertical centre.
        /// </summary>
        private float RewardAxisTopInset => LargeTile ? 266f : MediumTile ? 138f : 92f;

        private float SunbeamsSize => LargeTile ? 400f : 320f;
        /// <summary>
        /// The insets below give 0 for large-only values on other tiles, and fall back to the
        /// small-tile value for medium-only ones; e.g. MediumTileBadgeLeftInsetWithReward is 56 on
        /// medium tiles and 32 on all others.
        /// </summary>
        private float LargeTileBadgeRightInset => LargeTile ? 85f : 0f;
        private float LargeTileBadgeRightInsetWithReward => LargeTile ? 149f : 0f;
        private float MediumTileBadgeLeftInsetWithReward => MediumTile ? 56f : 32f;
        private float LargeTileRewardRightInset => LargeTile ? 21f : 0;
        private float MediumTileRewardRightInset => MediumTile ? 60f : 34f;
        private Vector2 GraphBottomLeftInset => LargeTile ? new Vector2(48f, 40f) : new Vector2(24f, 24f);
        protected override float TitleTrimSize => LargeTile ? 400 : base.TitleTrimSize;

        /// <summary>
        /// Readiness needs both the base tile and this tile; the local flag is false while Set runs
        /// and after a Set call that returns early.
        /// </summary>
        public override bool ContentReady => base.ContentReady && contentReady;

        public ChallengeTileContainer Data
        {
            // Returns null if the base data is not a ChallengeTileContainer.
            get => base.Data as ChallengeTileContainer;
            private set => base.Data = value;
        }

        protected override void Initialize()
        {
            base.Initialize();

            joinedTag = AddTag("Images/Design3/icon-yes",
                               I18n.Get("JoinedTag").ToUpper(),
                               Colors.Design3.NonContextual.Eucalyptus.Default,
                               Colors.Design3.NonContextual.DarkInkBlue.Default,
                               Colors.Design3.NonContextual.DarkInkBlue.Default);
            completedTag = AddTag("Images/Design3/icon-yes",
                               I18n.Get("DoneTag").ToUpper(),
                               Colors.Design3.NonContextual.JonquilYellow.Default,
                               Colors.Design3.NonContextual.DarkInkBlue.Default,
                               Colors.Design3.NonContextual.DarkInkBlue.Default);
            // This tag has no icon and uses the overload with only two colours.
            comingSoonTag = AddTag(null,
                               I18n.Get("ComingSoonTag").ToUpper(),
                               Colors.Design3.NonContextual.JeansBlue.Default,
                               Colors.Design3.Text.OnColor);

            badgeImage = Create<UICachedRawImageView>(transform, "badgeImage");
            badgeImage.Texture = DefaultBadge;

            rewardImage = Create<UICachedRawImageView>(transform, "rewardImage");
            rewardImage.Texture = DefaultBadge;
            // Reward views start hidden; SetViewsVisibility turns them on from showReward during
            // layout.
            rewardImage.Active = false;

            rewardTagBackground = Create<UIRawImageView>(transform, "rewardTagBackground");
            rewardTagBackground.Texture = RewardTagGradient;
            rewardTagBackground.Active = false;

            rewardTagLabel = Create<UILabel>(transform, "rewardTagLabel");
            rewardTagLabel.Font = Fonts.Design3.HeadingPro.DoubleBold600;
            rewardTagLabel.FontSize = 16;
            rewardTagLabel.Color = Colors.Design3.NonContextual.Orange.Default;
            rewardTagLabel.Alignment = TextAnchor.MiddleCenter;
            rewardTagLabel.Active = false;

            sunbeams = Create<SunbeamsView>(transform, "sunbeams");
            // Put at the badge's position in sibling order, so the sunbeams sit next to the badge
            // rather than at the end of the children.
            sunbeams.SetSiblingIndex(badgeImage.GetSiblingIndex());
            sunbeams.Active = false;

            backgroundImage.Texture = DefaultBackground;
            backgroundImage.Blurred = true;

            ProgressBarView = Create<ChallengeProgressBarView>(transform, "ProgressBarView");
        }

        public void Set(ChallengeTileContainer dataContainer, UnitSystem unitSystem)
        {
            // Cleared first so ContentReady stays false if the method returns early on a missing
            // challenge.
            contentReady = false;

            var challenge = dataContainer.Data.Data;

            if (challenge == null)
            {
                // Returns before Data is assigned, so the tile keeps whatever the previous Set
                // call left.
                return;
            }

            // Decided before layout, because both SetViewsVisibility and LayoutImages read this
            // flag.
            showReward = challenge.PartRewardsPreview != null;

            Data = dataContainer;

            SetDetailPageAddress(new ChallengeDetailScreenAddress(challenge.Id));
            SetTitle(challenge.Title);
            
            SetSubtitle(ChallengeTimeHelper.GetChallengeTimeStatusText(challenge));

            // Joined shows only while signed up and not finished; once completed, the done tag
            // replaces it.
            joinedTag.Active = challenge.IsSigned && !challenge.IsCompleted;
            completedTag.Active = challenge.IsCompleted;
            // A challenge whose start date is still in the future (in UTC) gets the coming soon
            // tag, independent of the other two tags.
            comingSoonTag.Active = challenge.DateFrom > System.DateTime.UtcNow;

            joinedTag.Set(I18n.Get("JoinedTag"));
            completedTag.Set(I18n.Get("DoneTag"));

            ChallengeFormatter formatter = new ChallengeFormatter(challenge);

            // Attributes are rebuilt on every call; the first two are kept in fields so
            // SetViewsVisibility can hide them on small tiles.
            ClearAttributes();
            joinedRidersAttributeView = AddAttribute(formatter.JoinedRiders, true, global::Sydenor.UI.Common.Formatting.IconPosition.Top);
            progressAttributeView = AddAttribute(formatter.Progress, true, global::Sydenor.UI.Common.Formatting.IconPosition.Top);
            AddAttribute(formatter.Experience, true, global::Sydenor.UI.Common.Formatting.IconPosition.Top);
            AddAttribute(formatter.Coins, true, global::Sydenor.UI.Common.Formatting.IconPosition.Top);

            SetBackgroundImage(null);

            // Images are reset to the placeholder before the new URLs are assigned, so nothing
            // from a previous challenge stays on a reused tile.
            badgeImage.Url = null;
            badgeImage.Texture = DefaultBadge;
            badgeImage.SetSiblingIndex(titleLabel.GetSiblingIndex());
            backgroundImage.Texture = DefaultBackground;

            rewardImage.Url = null;
            
            badgeImage.Url = challenge.LogoUrl;
            
            // Set from completion here; SetViewsVisibility later also requires a wide tile.
            sunbeams.Active = challenge.IsCompleted;
            if (showReward)
            {
                rewardTagLabel.Text = I18n.Get("AchievementDetailRewardTitle");
                // The reward image goes one position before the badge in sibling order, and the
                // tag background and label are placed after it, label just after the background so
                // the text is ordered above the gradient.
                rewardImage.SetSiblingIndex(badgeImage.GetSiblingIndex() - 1);
                rewardImage.Url = challenge.PartRewardsPreview.ImageUrl;
                rewardTagBackground.SetSiblingIndex(rewardImage.GetSiblingIndex());
                rewardTagLabel.SetSiblingIndex(rewardTagBackground.GetSiblingIndex() + 1);
            }

            backgroundImage.Url = challenge.LogoUrl;
            
            SetProgressView(challenge);

            // Layout is only requested here; positions are worked out in LayoutChildren.
            NeedsLayoutChildren = true;
            contentReady = true;
        }

        private void SetProgressView(ChallengeItem challenge)
        {
            // The bar only tracks a challenge the user has joined and not yet completed; otherwise
            // it is hidden and not updated.
            if (!challenge.IsSigned || challenge.IsCompleted)
            {
                ProgressBarView.Active = false;
                return;
            }
            
            ProgressBarView.Active = true;
            ProgressBarView.Set(challenge);
        }

        private void SetViewsVisibility()
        {
            // Medium and large tiles count as wide; small tiles hide the joined-riders and
            // progress attributes and the sunbeams.
            bool wideTile = LargeTile || MediumTile;

            joinedRidersAttributeView.Active = wideTile;
            progressAttributeView.Active = wideTile;

            // Reads the challenge through Data, so this expects Set to have assigned Data before
            // layout runs.
            sunbeams.Active = wideTile && Data.Data.Data.IsCompleted;
            rewardImage.Active = showReward;
            rewardTagBackground.Active = showReward;
            rewardTagLabel.Active = showReward;
        }

        protected override void LayoutSubtitleLabel()
        {
            if (LargeTile || MediumTile)
            {
                base.LayoutSubtitleLabel();
            }
            else
            {
                // Small tiles have no room for the time status subtitle, so it is hidden instead
                // of laid out.
                subtitleLabel.Active = false;
            }
        }

        protected override void LayoutChildren()
        {
            // Visibility goes first, because LayoutRewardTag checks the Active flags set here.
            SetViewsVisibility();

            base.LayoutChildren();

            LayoutImages();
            LayoutProgressView();
            // Runs after LayoutImages because it reads the reward image's bottom edge and
            // horizontal centre.
            LayoutRewardTag();
        }

        protected void LayoutImages()
        {
            // Width is set before the horizontal branch so Right and Left placement use the final
            // badge size.
            badgeImage.SetWidthPreserveAspect(BadgeSize);

            if (showReward)
            {
                LayoutBadgeAndReward();
            }
            else
            {
                LayoutBadge();
            }

            badgeImage.CenterY = BadgeAxisTopInset;
            
            sunbeams.Size = new Vector2(SunbeamsSize, SunbeamsSize);
            // Centred after the badge is fully placed so the beams surround its final position.
            sunbeams.Center = badgeImage.Center;
        }

        protected void LayoutBadge()
        {
            if (LargeTile)
            {
                // Large tiles put the badge on the right: with Width 800, its right edge lands at
                // 715.
                badgeImage.Right = Width - LargeTileBadgeRightInset;
            }
            else
            {
                // Badge axis in the center of the card
                badgeImage.CenterX = Width / 2f;
            }
        }
        
        protected void LayoutBadgeAndReward()
        {
            rewardImage.SetWidthPreserveAspect(RewardSize);
            
            // On large tiles both images sit on the right, the reward 21 from the edge and the
            // badge 149 from it; on other tiles the badge starts from the left inset and the
            // reward is inset from the right edge.
            if (LargeTile)
            {
                badgeImage.Right = Width - LargeTileBadgeRightInsetWithReward;
                rewardImage.Right = Width - LargeTileRewardRightInset;
            }
            else
            {
                badgeImage.Left = MediumTileBadgeLeftInsetWithReward;
                rewardImage.Right = Width - MediumTileRewardRightInset;
            }

            rewardImage.CenterY = RewardAxisTopInset;
        }

        protected void LayoutRewardTag()
        {
            // Skips layout unless both the tag background and the reward image are active, which
            // happens only when showReward is true.
            if (!rewardTagBackground.Active || !rewardImage.Active)
            {
                return;
            }

            rewardTagLabel.TrimSize();
            float xPadding = RewardTagHorizontalPadding * 2;
            // The label width plus 16 on each side; a label 80 wide gives a background 112 wide
            // and 28 high, placed 4 below the reward image.
            float width = rewardTagLabel.Width + xPadding;
            rewardTagBackground.Width = width;
            rewardTagBackground.Height = RewardTagHeight;
            rewardTagBackground.Top = rewardImage.Bottom + RewardTagSpacing;
            rewardTagBackground.CenterX = rewardImage.CenterX;

            rewardTagLabel.CenterX = rewardTagBackground.CenterX;
            rewardTagLabel.CenterY = rewardTagBackground.CenterY;
        }

        protected void LayoutProgressView()
        {
            // Keeps equal side margins: a large tile 600 wide gives a bar 504 wide starting at x =
            // 48, with its bottom 40 above the tile's bottom edge.
            ProgressBarView.Width = Width - 2 * GraphBottomLeftInset.x;
            ProgressBarView.TrimHeight();
            ProgressBarView.Left = GraphBottomLeftInset.x;
            ProgressBarView.Bottom = Height - GraphBottomLeftInset.y;
            ProgressBarView.NeedsLayoutChildren = true;
        }
    }
}
