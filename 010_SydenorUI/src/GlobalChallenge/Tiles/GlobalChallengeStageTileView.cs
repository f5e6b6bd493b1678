/*
 * Shows one stage of a global challenge as a tile: a badge over a blurred circular backdrop, a
 * distance or final-stage title, coin or XP reward, rows of reward images and a progress strip.
 * Initialize creates every child view once. Set fills them from the container's view model and
 * branches into final-stage or regular-stage styling. It then flags a relayout, and LayoutChildren
 * positions everything from fixed sizes and margins. Images start transparent and become white
 * only in their Loaded handlers, so nothing shows until a download completes.
 */
using System.Collections.Generic;
using Sydenor.Backend.GlobalChallenge.Content.Container;
using Sydenor.Backend.GlobalChallenge.Model;
using Sydenor.Backend.Utils;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Common.Tiles;
using Sydenor.UI.Common.Tiles.Widgets;
using PeldaRia.UI;
using PeldaRia.Utils.Units;
using UnityEngine;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Translation;

namespace Sydenor.UI.GlobalChallenge.Tiles
{
    public class GlobalChallengeStageTileView : AdvancedTileView, ISettableTile<GlobalChallengeStageTileContainer>
    {
        private const string MaskPath = "Images/Design3/Masks/circular-mask";
        private const int Margin = 24;
        private const int RewardsIconSize = 64;
        private const int RewardImageLeftOffset = 184;
        private const int RewardIconOffset = 4;
        /// <summary>
        /// Number of image slots per reward row; longer reward lists are cut to their first three
        /// entries in Set.
        /// </summary>
        private const int MaxRewardImages = 3;

        private readonly Vector2 rewardsLabelSize = new(144, 48);

        private TileTagView completedTag;

        private UIMaskedCachedRawImageView stageBackgroundMaskedImage;
        private UICachedRawImageView stageImage;
        private UILabel stageTargetLabel;
        private UIImageLabel coinsPerStage;
        private UIImageLabel xpPerStage;

        private UILabel virtualRewardsLabel;
        private readonly List<UICachedImageView> virtualRewardsImages = new();

        private UILabel realRewardsLabel;
        private readonly List<UICachedImageView> realRewardsImages = new();

        private UIImage progressImage;
        private UILabel progressLabel;

        /// <summary>
        /// Static, so the mask texture is shared by every instance of this tile and loaded from
        /// Resources only the first time one is initialized.
        /// </summary>
        private static Texture2D mask;

        public new GlobalChallengeStageTileContainer Data
        {
            // The `as` cast yields null when the base data is not a
            // GlobalChallengeStageTileContainer.
            get => base.Data as GlobalChallengeStageTileContainer;
            set => base.Data = value;
        }

        protected override bool ShowBackground => false;

        protected override void Initialize()
        {
            base.Initialize();
            
            BackgroundColor = Colors.Design3.Background.Canvas;

            completedTag = AddTag("Images/Design3/icon-yes", I18n.Get("DoneTag").ToUpper(), Colors.Design3.NonContextual.JonquilYellow.Default,
                Colors.Design3.NonContextual.DarkInkBlue.Default, Colors.Design3.NonContextual.DarkInkBlue.Default);

            stageBackgroundMaskedImage = UIRect.Create<UIMaskedCachedRawImageView>(transform, nameof(stageBackgroundMaskedImage));
            stageBackgroundMaskedImage.MaskTexture = mask ??= Resources.Load<Texture2D>(MaskPath);
            stageBackgroundMaskedImage.Alpha = .6f;
            stageBackgroundMaskedImage.Blurred = true;
            stageBackgroundMaskedImage.Color = Colors.Clear;
            // The backdrop stays fully transparent until its texture arrives, then becomes visible
            // at the 0.6 alpha set above.
            stageBackgroundMaskedImage.Loaded += () =>
            {
                stageBackgroundMaskedImage.Color = Colors.White;
            };

            stageImage = UIRect.Create<UICachedRawImageView>(transform, nameof(stageImage));
            stageImage.Color = Colors.Clear;
            stageImage.Loaded += () =>
            {
                stageImage.Color = Colors.White;
            };

            stageTargetLabel = LabelFactory.Design3.Create(transform, nameof(stageTargetLabel), LabelStyles.Display40, Colors.Design3.Text.Default);
            coinsPerStage = ImageLabelFactory.Design3.Create(transform, nameof(coinsPerStage), LabelStyles.Text24Bold, 
                Resources.Load<Sprite>("Images/Design3/icon-coin"), Colors.Design3.NonContextual.JonquilYellow.Default, iconSize: 32);
            xpPerStage = ImageLabelFactory.Design3.Create(transform, nameof(xpPerStage), LabelStyles.Text24Bold, 
                Resources.Load<Sprite>("Images/Design3/icon-xp"), Colors.Design3.NonContextual.Eucalyptus.Default, iconSize: 32);

            virtualRewardsLabel = LabelFactory.Design3.Create(transform, nameof(virtualRewardsLabel), LabelStyles.Text20Bold, Colors.Design3.Text.Muted);
            virtualRewardsLabel.Text = I18n.Get("GlobalChallengeDetailStageVirtualRewardsLabel");

            // Each pass creates one virtual and one real reward slot; all start hidden and
            // transparent until Set activates them.
            for (var i = 0; i < MaxRewardImages; i++)
            {
                var virtualRewardImage = UIRect.Create<UICachedImageView>(transform, $"virtualRewardsImage{i}");
                virtualRewardImage.Size = new Vector2(RewardsIconSize, RewardsIconSize);
                virtualRewardImage.Hidden = true;
                virtualRewardImage.Color = Colors.Clear;
                // The lambda captures the local declared inside this iteration, so each handler
                // colours its own image, not the last one created.
                virtualRewardImage.Loaded = () =>
                {
                    virtualRewardImage.Color = Colors.White;
                };
                virtualRewardsImages.Add(virtualRewardImage);

                var realRewardImage = UIRect.Create<UICachedImageView>(transform, $"realRewardsImage{i}");
                realRewardImage.Size = new Vector2(RewardsIconSize, RewardsIconSize);
                realRewardImage.Hidden = true;
                realRewardImage.Color = Colors.Clear;
                realRewardImage.Loaded = () =>
                {
                    realRewardImage.Color = Colors.White;
                };
                realRewardsImages.Add(realRewardImage);
            }

            realRewardsLabel = LabelFactory.Design3.Create(transform, nameof(realRewardsLabel), LabelStyles.Text20Bold, Colors.Design3.Text.Muted);
            realRewardsLabel.Text = I18n.Get("GlobalChallengeDetailStageRealRewardsLabel");

            progressImage = UIRect.Create<UIImage>(transform, nameof(progressImage));
            progressImage.Color = Colors.Design3.NonContextual.JonquilYellow.Default;
            progressImage.Alpha = .16f;

            progressLabel = LabelFactory.Design3.Create(transform, nameof(progressLabel), LabelStyles.Text24, Colors.Design3.NonContextual.JonquilYellow.Default);
            progressLabel.RichText = true;
        }

        public void Set(GlobalChallengeStageTileContainer dataContainer, UnitSystem unitSystem)
        {
            var data = dataContainer.Data;

            // With no view model the method returns early, and the tile keeps whatever an earlier
            // Set call displayed.
            if (data == null) return;

            SetDetailPageAddress(new GlobalChallengeStageRewardScreenAddress(data));

            // For the final stage, SetAsFinalStage overrides this with IsUserCompleted.
            completedTag.Active = data.State == GlobalChallengeStageState.Completed;

            // Resets values that the branch methods change (title colour, badge dimming, hidden
            // progress), so a previous Set call's styling does not carry over.
            stageTargetLabel.Color = Colors.Design3.Text.Default;
            stageImage.Alpha = 1f;

            progressImage.Active = true;
            progressLabel.Active = true;

            if (data.IsFinalStage)
                SetAsFinalStage(data);
            else
                SetAsRegularStage(data, unitSystem);

            // Clearing the URL and colour first keeps the previous badge from showing; the Loaded
            // handlers turn the images white again once the new badge loads.
            stageImage.Url = null;
            stageImage.Color = Colors.Clear;
            stageImage.Url = data.BadgeUrl;

            stageBackgroundMaskedImage.Url = null;
            stageBackgroundMaskedImage.Color = Colors.Clear;
            stageBackgroundMaskedImage.Url = data.BadgeUrl;

            // N0 adds group separators and no decimals, e.g. 1500 coins become "+1,500" in a
            // culture that uses commas.
            coinsPerStage.Text = $"+{data.VirtualRewards.Coins:N0}";
            coinsPerStage.TrimSize();
            xpPerStage.Text = $"+{data.VirtualRewards.Experience:N0}";
            xpPerStage.TrimSize();

            // Only one of the two reward labels is shown, and both sit on the same centre. Coins
            // win when greater than zero, otherwise XP is shown, even if it is zero too.
            if (0 < data.VirtualRewards.Coins)
            {
                coinsPerStage.Active = true;
                xpPerStage.Hidden = true;
            }
            else
            {
                coinsPerStage.Hidden = true;
                xpPerStage.Active = true;
            }

            // All slots are switched off first, then only the first min(count, 3) are switched on.
            // Five real rewards show three images, and zero real rewards also hide the
            // real-rewards label.
            for (var i = 0; i < MaxRewardImages; i++)
            {
                virtualRewardsImages[i].Active = false;
                realRewardsImages[i].Active = false;
            }
            var maxRealRewardImages = Mathf.Min(data.RealRewards.Count, MaxRewardImages);
            realRewardsLabel.Active = 0 < maxRealRewardImages;
            for (var i = 0; i < maxRealRewardImages; i++)
            {
                realRewardsImages[i].Active = true;
                realRewardsImages[i].Url = data.RealRewards[i].ImageUrl;
            }

            var maxVirtualRewardImages = Mathf.Min(data.VirtualRewards.Parts.Count, MaxRewardImages);
            for (var i = 0; i < maxVirtualRewardImages; i++)
            {
                virtualRewardsImages[i].Active = true;
                virtualRewardsImages[i].Url = data.VirtualRewards.Parts[i].ImageUrl;
            }

            // The label texts and sizes changed, so LayoutChildren must run again to recentre
            // them.
            NeedsLayoutChildren = true;
        }

        /// <summary>
        /// The final stage shows completed stages out of the total in bold, which renders because
        /// progressLabel has rich text enabled. For example, 3 of 5 gives "&lt;b&gt;3/5&lt;/b&gt;"
        /// in muted text on a white strip with the badge dimmed to 0.4. At 5 of 5 the text turns
        /// accent and the strip yellow.
        /// </summary>
        private void SetAsFinalStage(GlobalChallengeStageViewModel data)
        {
            completedTag.Active = data.IsUserCompleted;
            stageTargetLabel.Text = I18n.Get("GlobalChallengeDetailStageFinalTitle");
            stageTargetLabel.Color = Colors.Design3.Text.Accent;
            stageTargetLabel.TrimSize();

            progressLabel.Text = $"<b>{data.CompletedStages}/{data.StageCount}</b>";
            progressLabel.TrimSize();
            if (data.CompletedStages == data.StageCount)
            {
                progressLabel.Color = Colors.Design3.Text.Accent;
                progressImage.Color = Colors.Design3.NonContextual.JonquilYellow.Default;
            }
            else
            {
                progressLabel.Color = Colors.Design3.Text.Muted;
                progressImage.Color = Colors.White;
                stageImage.Alpha = .4f;
            }
        }

        /// <summary>
        /// The title is the stage's target distance in the given unit system. A user who has not
        /// joined is treated as Locked whatever the stage's own state, so the progress strip is
        /// hidden. Any state not listed in the switch leaves the progress row as Set reset it.
        /// </summary>
        private void SetAsRegularStage(GlobalChallengeStageViewModel data, UnitSystem unitSystem)
        {
            stageTargetLabel.Text = data.TargetMeters.FormatDistance(unitSystem);
            stageTargetLabel.TrimSize();

            switch (data.HasUserJoined ? data.State : GlobalChallengeStageState.Locked)
            {
                case GlobalChallengeStageState.Locked:
                    progressImage.Hidden = true;
                    progressLabel.Hidden = true;
                    break;

                case GlobalChallengeStageState.Active:
                    SetStageAsActive();
                    break;

                case GlobalChallengeStageState.Completed:
                    SetStageAsCompleted(data, unitSystem);
                    break;
            }
        }

        private void SetStageAsActive()
        {
            progressImage.Color = Colors.Design3.NonContextual.Eucalyptus.Default;
            progressLabel.Color = Colors.Design3.NonContextual.Eucalyptus.Default;
            progressLabel.Text = I18n.Get("GlobalChallengeDetailStageProgressLabelInProgress");
            progressLabel.TrimSize();
            // Restores the backdrop alpha that SetStageAsCompleted lowers to 0.4; Set itself does
            // not reset this value.
            stageBackgroundMaskedImage.Alpha = .6f;
        }

        private void SetStageAsCompleted(GlobalChallengeStageViewModel data, UnitSystem unitSystem)
        {
            // The contributed distance is formatted in the given units and wrapped in bold tags
            // before being inserted into the translated text.
            progressLabel.Text = I18n.Get("GlobalChallengeDetailStageProgressLabelContribution", "<b>" + data.MetersContributed.FormatDistance(unitSystem) + "</b>");
            progressLabel.TrimSize();
            // The yellow accent marks a stage the user personally completed; otherwise the
            // contribution is shown muted on a white strip.
            if (data.IsUserCompleted)
            {
                progressLabel.Color = Colors.Design3.Text.Accent;
                progressImage.Color = Colors.Design3.NonContextual.JonquilYellow.Default;
            }
            else
            {
                progressLabel.Color = Colors.Design3.Text.Muted;
                progressImage.Color = Colors.White;
            }
            // Completed stages are dimmed: subtle title colour and 0.4 alpha on both badge and
            // backdrop.
            stageTargetLabel.Color = Colors.Design3.Text.Subtle;
            stageImage.Alpha = .4f;
            stageBackgroundMaskedImage.Alpha = .4f;
        }

        /// <summary>
        /// The top block stacks downward. The 96×96 badge sits 48 from the top, and the 600×600
        /// blurred backdrop is centred on it. The title sits 24 below the badge, and the coin/XP
        /// label 12 below the title. The bottom block is anchored to Height.
        /// </summary>
        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            stageImage.Size = new Vector2(96, 96);
            stageImage.CenterX = CenterX;
            stageImage.Top = Margin * 2;

            stageBackgroundMaskedImage.Size = new Vector2(600, 600);
            stageBackgroundMaskedImage.Center = stageImage.Center;

            // Trims again before centring, so the position uses the size of the title text
            // currently set.
            stageTargetLabel.TrimSize();
            stageTargetLabel.Top = stageImage.Bottom + Margin;
            stageTargetLabel.CenterX = CenterX;

            coinsPerStage.Top = stageTargetLabel.Bottom + Margin / 2;
            coinsPerStage.CenterX = CenterX;

            xpPerStage.Center = coinsPerStage.Center;

            virtualRewardsLabel.Size = rewardsLabelSize;
            virtualRewardsLabel.Left = Margin;
            // The virtual row's bottom is at Height − 192 and the real row's at Height − 104 (3 ×
            // 24 + 32). This leaves room under them for the 48-high progress strip ending 24 above
            // the bottom edge.
            virtualRewardsLabel.Bottom = Height - (Margin * 8);

            realRewardsLabel.Size = rewardsLabelSize;
            realRewardsLabel.Left = Margin;
            realRewardsLabel.Bottom = Height - (Margin * 3 + 32);

            for (var i = 0; i < MaxRewardImages; i++)
            {
                virtualRewardsImages[i].CenterY = virtualRewardsLabel.CenterY;
                // Slots advance by icon size plus gap (64 + 4), so their left edges are at 184,
                // 252 and 320 in both rows.
                virtualRewardsImages[i].Left = RewardImageLeftOffset + (i * (RewardsIconSize + RewardIconOffset));

                realRewardsImages[i].CenterY = realRewardsLabel.CenterY;
                realRewardsImages[i].Left = RewardImageLeftOffset + (i * (RewardsIconSize + RewardIconOffset));
            }

            progressImage.Size = new Vector2(360, 48);
            progressImage.Bottom = Height - Margin;
            progressImage.CenterX = CenterX;

            progressLabel.Center = progressImage.Center;
        }
    }
}
