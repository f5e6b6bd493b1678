/*
 * Builds a tile for an achievement reward, either an item or a preset, from a size-specific
 * template or from an existing root. Set fills the images and title and toggles the description
 * and button by the unlocked flag. It adds a lock tag while the reward is locked and wires the
 * click to the garage deep link, which fires only once the reward is unlocked.
 */
using System;
using Caliburn.Micro;
using Sydenor.Backend.Achievement.Model;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Http.DeepLink;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Tiles {
    public class AchievementRewardTile : Tile {
        private readonly RemoteImage backgroundImage;
        private readonly RemoteImage image;
        private readonly Label titleLabel;
        private readonly Label descriptionLabel;
        private readonly Button button;
        /// <summary>
        /// Clones the template for the requested size and hands its tree to the other constructor.
        /// </summary>
        public AchievementRewardTile(TileSizeType sizeType, AchievementRewardTileViewModel data = null) : this(UitkTileAssets.GetAchievementRewardTile(sizeType).CloneTree(), data) { }
        public AchievementRewardTile(VisualElement root, AchievementRewardTileViewModel data = null) : base(root) {
            backgroundImage = root.AssertQ<RemoteImage>("BackgroundImage");
            image = root.AssertQ<RemoteImage>("Image");
            titleLabel = root.AssertQ<Label>("Title");
            descriptionLabel = root.AssertQ<Label>("Description");
            button = root.AssertQ<Button>("Button");
            
            // Data is optional, so a tile can be created first and filled later through Set.
            if (data != null) {
                Set(data);
            }
        }
        public void Set(AchievementRewardTileViewModel data) {
            Analytics = data.Analytics;
            // The item reward wins, and the preset icon is used only when the item is absent or
            // has no preview URL. Both images use the same source.
            backgroundImage.Url = data.ItemReward?.PreviewImageUrl ?? data.PresetReward?.IconUrl;
            image.Url = data.ItemReward?.PreviewImageUrl ?? data.PresetReward?.IconUrl;
            titleLabel.text = data.ItemReward?.Title ?? data.PresetReward?.Title;
            // Locked rewards show the description and hide the button; unlocked rewards do the
            // reverse.
            descriptionLabel.SetDisplay(!data.RewardUnlocked);
            button.SetDisplay(data.RewardUnlocked);
            AddTags(data);
            // Each Set replaces the action with one bound to that call's data, and clicks on a
            // locked reward do nothing.
            ClickAction = () => {
                if (data.RewardUnlocked) {
                    IoC.Get<DeepLinkProcessor>().ProcessDeepLink(new Uri("com.sydenor://show-garage"), false);
                }
            };
            // Pointer events then hit the root itself rather than the labels, images or button
            // inside it.
            Root.DeactivateChildrenPicking();
        }
        private void AddTags(AchievementRewardTileViewModel data) {
            // Only locked rewards get a tag here, and unlocked tiles get none.
            if (!data.RewardUnlocked) {
                AddTag(I18n.Get("LockedTag"), Colors.Design3.Background.Canvas, Colors.Design3.Text.Muted, "Images/Design3/icon-lock", Colors.Design3.Text.Muted);
            }
        }
    }
}
