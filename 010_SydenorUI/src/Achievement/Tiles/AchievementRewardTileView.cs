/*
 * Shows one achievement reward, either an item or an avatar preset, as a tile with a title and a
 * background image. Set takes the reward's title and image and then switches between two states.
 * Unlocked shows an equip button whose click opens the garage through a deep link; locked shows a
 * lock tag and a muted description subtitle instead. LayoutChildren and LayoutSubtitleLabel put
 * the button and the subtitle 48 units from the bottom, and only one of the two is shown in each
 * state.
 */
using Caliburn.Micro;
using Sydenor.Backend.Achievement.Content.Container;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Http.DeepLink;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Common.Tiles;
using Sydenor.UI.Common.Tiles.Widgets;
using PeldaRia.Utils.Units;
using System;
using UnityEngine;

namespace Sydenor.UI.Achievement.Tiles
{
    public class AchievementRewardTileView : AdvancedTileView, ISettableTile<AchievementRewardTileContainer>
    {
        private TileTagView lockedTag;
        private SimpleButton equipButton;

        public new AchievementRewardTileContainer Data
        {
            // The as-cast gives null when the stored data is of another type.
            get => base.Data as AchievementRewardTileContainer;
            set => base.Data = value;
        }

        protected override void Initialize()
        {
            base.Initialize();

            lockedTag = AddTag("Images/Design3/icon-lock", I18n.Get("LockedTag").ToUpper(),
                Common.Consts.Colors.Design3.Background.Canvas, Common.Consts.Colors.Design3.Text.Muted,
                Common.Consts.Colors.Design3.Text.Muted);

            // Hidden until Set finds out whether the reward is locked.
            lockedTag.Hidden = true;

            equipButton = ButtonFactory.Design3.Create(transform, nameof(equipButton),
                ButtonStyles.Secondary.Large, I18n.Get("AchievementRewardEquipButton"), action: () => OnButtonClick?.Invoke());
        }

        public void Set(AchievementRewardTileContainer dataContainer, UnitSystem unitSystem)
        {
            var itemReward = dataContainer.Data.ItemReward;
            var presetReward = dataContainer.Data.PresetReward;

            // When there is no reward of either kind, the tile is left unchanged and no layout
            // pass is requested.
            if (itemReward == null && presetReward == null)
            {
                return;
            }

            var rewardUnlocked = dataContainer.Data.RewardUnlocked;
            var (title, imageUrl) = GetRewardData(itemReward, presetReward);
            SetTitle(title);
            SetBackgroundImage(imageUrl);

            if (rewardUnlocked)
            {
                lockedTag.Hidden = true;
                // The subtitle label can still be null if no subtitle was set yet, hence the
                // check.
                if (subtitleLabel != null)
                {
                    subtitleLabel.Hidden = true;
                }
                equipButton.Hidden = false;

                // The click handler is replaced on every unlocked Set, so a reused tile does not
                // keep an older handler.
                OnButtonClick = () =>
                {
                    var url = "com.sydenor://show-garage";
                    IoC.Get<DeepLinkProcessor>().ProcessDeepLink(new Uri(url), false);
                };
            }
            else
            {
                lockedTag.Hidden = false;
                equipButton.Hidden = true;
                SetSubtitle(I18n.Get("AchievementRewardDescription"));
                // Styling runs after SetSubtitle, which is what makes subtitleLabel usable here.
                LabelFactory.Design3.Style(subtitleLabel, LabelStyles.Text20Bold, Common.Consts.Colors.Design3.Text.Muted);
                subtitleLabel.Hidden = false;
            }

            NeedsLayoutChildren = true;
        }

        private static (string title, string imageUrl) GetRewardData(PartDetailData itemReward,
            AvatarPresetData presetReward)
        {
            // If both rewards are present, the item wins; a preset contributes its icon URL as the
            // image.
            if (itemReward != null)
            {
                return (itemReward.Title, itemReward.PreviewImageUrl);
            }

            if (presetReward != null)
            {
                return (presetReward.Title, presetReward.IconUrl);
            }

            // Reached only when both are null, which Set already excludes.
            return (string.Empty, string.Empty);
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            equipButton.Left = 48f;
            // Bottom is set to Height minus 48, which leaves a 48-unit margin below the button,
            // the same margin used for the subtitle.
            equipButton.Bottom = Height - 48f;
        }

        protected override void LayoutSubtitleLabel()
        {
            if (subtitleLabel == null)
            {
                return;
            }

            // Left-aligned with the title and anchored 48 units above the bottom edge, in the spot
            // the hidden equip button would take.
            subtitleLabel.TrimSize();
            subtitleLabel.Left = titleLabel.Left;
            subtitleLabel.Bottom = Height - 48f;
        }
    }
}
