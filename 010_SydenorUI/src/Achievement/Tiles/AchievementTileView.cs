/*
 * Renders one achievement as a tile. Initialize builds the tags, badge, reward, background and
 * progress widgets once, and Set fills them from an AchievementTileContainer, resetting images and
 * attributes so a later Set replaces what an earlier one left. Set and the badge's load callback
 * mark the tile for layout, and LayoutChildren then places the reward, badge and progress bar by
 * tile size. The badge is centered unless a reward image is active, in which case the two are
 * offset to opposite sides.
 */
using System;
using System.Linq;
using SoldeTia.Bff.Client;
using PeldaRia.UI;
using PeldaRia.Utils;
using PeldaRia.Utils.Units;
using Sydenor.Backend;
using Sydenor.Backend.Achievement;
using Sydenor.Backend.Achievement.Content.Container;
using Sydenor.Backend.Achievement.Model;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Translation;
using Sydenor.UI.Achievement.Content;
using Sydenor.UI.Achievement.Tiles.Widgets;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Formatting;
using static Sydenor.UI.Common.Formatting.ApiBaseFormatters;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Common.Tiles;
using Sydenor.UI.Common.Tiles.Utils;
using Sydenor.UI.Common.Tiles.Widgets;
using Sydenor.UI.Common.Views;
using UnityEngine;
using UnityEngine.UI;
using static Sydenor.UI.Common.Consts.Colors;

namespace Sydenor.UI.Achievement.Tiles
{
    public class AchievementTileView : AdvancedTileView, ISettableTile<AchievementTileContainer>
    {
        private static Texture defaultBadgeTexture;
        private static Texture defaultBlurredBackgroundTexture;
        /// <summary>
        /// Loads the placeholder through Resources on every access; unlike DefaultBackground, the
        /// result is not kept in a field.
        /// </summary>
        private static Texture DefaultBadge => Resources.Load<Texture2D>("Images/Design3/Tiles/image-achievement-placehoder");
        /// <summary>
        /// Blurs the placeholder to 100x100 with strength 5 on first use and keeps it in a static
        /// field, so every tile shares one blurred texture.
        /// </summary>
        private static Texture DefaultBackground => defaultBlurredBackgroundTexture ?? (defaultBlurredBackgroundTexture = TextureBlur.GetBlurredTexture(DefaultBadge, new Vector2Int(100, 100), 5f));

        private TileTagView outdoorTag;
        private TileTagView doneTag;
        private TileTagView lockedTag;
        private UICachedRawImageView badgeImage;
        private UICachedRawImageView rewardImage;
        private AchievementProgressView progressView;
        
        private float BadgeSize => LargeTile ? 220 : (MediumTile ? 180 : 120);
        private float RewardSize => LargeTile ? 280 : (MediumTile ? 200 : 120);


        public new AchievementTileContainer Data
        {
            // The as-cast yields null when base Data holds any other type.
            get => base.Data as AchievementTileContainer;
            set => base.Data = value;
        }

        protected override void Initialize()
        {
            base.Initialize();
            outdoorTag = AddTag(iconPath: null, text: I18n.Get("OutdoorTag").ToUpper(), backgroundColor: Design3.Background.Canvas, textColor: Design3.Text.Default);
            doneTag = AddTag(iconPath: "Images/Design3/icon-yes", text: I18n.Get("DoneTag").ToUpper(), backgroundColor: Design3.NonContextual.JonquilYellow.Default, textColor: Design3.Text.OnColor, Design3.Text.OnColor);
            // Done and locked tags start hidden until Set decides; the outdoor tag stays visible
            // until Set runs.
            doneTag.Hidden = true;
            lockedTag = AddTag(iconPath: "Images/Design3/icon-lock", text: I18n.Get("LockedTag").ToUpper(), backgroundColor: Design3.Background.Canvas, textColor: Design3.Text.Muted, Design3.Text.Muted);
            lockedTag.Hidden = true;

            rewardImage = UIRect.Create<UICachedRawImageView>(transform, "rewardImage");
            rewardImage.Alpha = 0.4f;
            
            badgeImage = UIRect.Create<UICachedRawImageView>(transform, "badgeImage");
            badgeImage.Texture = DefaultBadge;
            
            backgroundImage.Texture = DefaultBackground;
            backgroundImage.Blurred = true;
            
            progressView = UIRect.Create<AchievementProgressView>(transform, "progressView");
            progressView.Active = false;
        }

        public void Set(AchievementTileContainer dataContainer, UnitSystem unitSystem)
        {
            var data = dataContainer.Data;
            // A container without data leaves the tile showing whatever it held before.
            if (data == null) return;

            SetDetailPageAddress(new AchievementDetailScreenAddress(data.Id));
            
            SetTitle(data.Title);

            var unlocked = data.IsUnlocked;
            titleLabel.Color = unlocked ? Colors.White : Design3.Text.Muted;
            
            outdoorTag.Hidden = !data.IsOutdoor;
            // Done shows only for an achievement that is both completed and unlocked; a locked one
            // shows the lock tag instead.
            doneTag.Hidden = !data.IsCompleted || !unlocked;
            lockedTag.Hidden = unlocked;

            // Clears the earlier background, restores the blurred placeholder, then gives the
            // background the badge URL.
            SetBackgroundImage(null);
            backgroundImage.Texture = DefaultBackground;
            backgroundImage.Url = data.BadgeUrl;
            
            // Nulling Url before the placeholder goes back and the new Url is assigned follows the
            // same reset sequence as the background above.
            badgeImage.Url = null;
            badgeImage.Texture = DefaultBadge;
            badgeImage.Url = data.BadgeUrl;
            rewardImage.Url = null;
            if (!string.IsNullOrEmpty(data.RewardUrl))
            {
                rewardImage.Url = data.RewardUrl;
            }
            // LayoutRewardImage skips an inactive reward, and LayoutBadgeImage chooses between its
            // two placements from this flag.
            rewardImage.Active = !string.IsNullOrEmpty(data.RewardUrl);
            
            // Replaces any earlier callback, so a finished badge load triggers a relayout of this
            // tile.
            badgeImage.Loaded = () => NeedsLayoutChildren = true;
            
            var formatter = new AchievementTileFormatter(data);
            // Cleared first so repeated Set calls do not stack coin and point attributes.
            ClearAttributes();
            AddAttribute(formatter.Coins);
            AddAttribute(formatter.AchievementPoints);
            SetProgress(data, unitSystem);
            NeedsLayoutChildren = true;
        }

        private void SetProgress(AchievementTileViewModel achievement, UnitSystem unitSystem)
        {
            // Only unlocked, unfinished achievements show the bar.
            if (achievement.IsCompleted || !achievement.IsUnlocked)
            {
                progressView.Active = false;
                return;
            }
            progressView.Active = true;
            (string currentValue, string targetValue, string unit) 
                = achievement.Type.GetAchievementProgressStrings(achievement.CurrentGoalsValuesSum, achievement.TotalGoalsValuesSum, unitSystem);
            // Capped at 1 so overshooting goals draw a full bar: a current sum of 45 against a
            // total of 40 gives 1.
            var percent = Math.Min(achievement.CurrentGoalsValuesSum / achievement.TotalGoalsValuesSum, 1);
            progressView.Set((float)percent, currentValue, targetValue, unit);
        }

        private void LayoutProgressView()
        {
            // A medium tile 300 wide gets margin 24, so the bar is 252 wide starting at 24, with
            // its bottom 24 above the tile's lower edge.
            var margin = LargeTile ? 48f : MediumTile ? 24f : 16f;
            progressView.TrimHeight();
            progressView.Width = Width - 2 * margin;
            progressView.Left = margin;
            progressView.Bottom = Height - (LargeTile ? 40f : MediumTile ? 24f : 16f);
        }
        private void LayoutBadgeImage()
        {
            badgeImage.Size = new Vector2(BadgeSize, BadgeSize);
            // With a reward the badge moves right, inset 54 on medium tiles and 36 on any other,
            // mirroring the reward's left inset, and sits lower.
            if (rewardImage.Active)
            {
                badgeImage.Right = Width - (MediumTile ? 54 : 36);
                badgeImage.Top = MediumTile ? 76 : 56;
            }
            else
            {
                badgeImage.Top = MediumTile ? 64 : 48;
                badgeImage.CenterX = CenterX;
            }
        }

        private void LayoutRewardImage()
        {
            if (!rewardImage.Active) return;
            rewardImage.Size = new Vector2(RewardSize, RewardSize);
            rewardImage.Top = MediumTile ? 20 : 16;
            rewardImage.Left = MediumTile ? 54 : 36;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            LayoutRewardImage();
            LayoutBadgeImage();
            LayoutProgressView();
        }
    }
}
