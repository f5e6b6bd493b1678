/*
 * Fills a reward tile from a cloned template. The constructor looks up the labels and images, then
 * starts an async fill that sets the title and image and asks the avatar manager whether the user
 * already owns the item. That answer decides whether the tile shows the locked tag or the owned
 * tag, and which description it shows. Clicking the tile opens the avatar preview screen with the
 * reward id preloaded.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.Challenge.Models;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UserProfile.AvatarSetup;
using PeldaRia.Utils.Threading;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Tiles
{
    public class RewardTile : Tile
    {
        private readonly Label titleLabel;
        private readonly Label descriptionLabel;
        private readonly RemoteImage reward;
        private readonly RemoteImage rewardBackground;
        private readonly IUserAvatarManager userAvatarManager;

        public RewardTile(RewardTileViewModel data) : this(UitkTileAssets.GetRewardTile().CloneTree(), data)
        {
        }

        public RewardTile(VisualElement root, RewardTileViewModel data) : base(root)
        {
            // SetAsync calls this manager, so it is resolved before SetAsync is started below.
            userAvatarManager = Caliburn.Micro.IoC.Get<IUserAvatarManager>();

            titleLabel = root.AssertQ<Label>("TitleLabel");
            descriptionLabel = root.AssertQ<Label>("DescriptionLabel");
            reward = root.AssertQ<RemoteImage>("RewardImage");
            rewardBackground = root.AssertQ<RemoteImage>("RewardBackground");
            if (data != null)
            {
                // The task is not awaited, so the constructor returns while the ownership lookup
                // is still pending. Analytics, the title and both image URLs are set synchronously
                // before the first await.
                SetAsync(data).AsyncCall();
            }
        }

        private async Task SetAsync(RewardTileViewModel data)
        {
            Analytics = data.Analytics;

            titleLabel.text = data.Title.ToUpper();

            reward.Url = data.ImageUrl;
            rewardBackground.Url = data.ImageUrl;

            bool userOwnsItem = false;
            // A failed lookup is only logged. userOwnsItem stays false, so the tile then follows
            // data.IsLocked alone.
            try
            {
                var item = await userAvatarManager.GetAvatarPartItemById(data.Id);
                userOwnsItem = item?.Owned ?? false;
            }
            catch (Exception e)
            {
                Log.Warn(e, "Error getting avatar part item by id {Id}", data.Id);
            }

            // Ownership overrides the lock flag. IsLocked true with the item not owned gives the
            // lock tag and RewardDescription; every other pair gives the owned tag.
            if (data.IsLocked && !userOwnsItem)
            {
                AddTag(I18n.Get("LockedTag"), iconPath: "Images/Vector/icon-lock");
                descriptionLabel.text = I18n.Get("RewardDescription");
            }
            else
            {
                AddTag(I18n.General.Get("owned"));
                descriptionLabel.text = I18n.Get("RewardUnlockedDescription");
            }

            ClickAction = () =>
            {
                AvatarPreviewScreen avatarPreviewScreen =
                    Sydenor.UI.Common.ScreenSystem.Screens.Push(new AvatarPreviewScreenAddress())   as AvatarPreviewScreen;
                avatarPreviewScreen.Controller.LoadWithPreviewPartIds(new List<string> { data.Id });
            };

            Root.DeactivateChildrenPicking();
        }
    }
}
