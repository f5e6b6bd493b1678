/*
 * Holds the display data for one notification pop-up. The title, subtitle, image, id and type are
 * fixed by the constructor, while rewards and the two buttons are filled in afterwards by the
 * pop-up controller. Two queries tell the view whether there is a reward to show and whether to
 * use the completion screen.
 */
using System.Collections.Generic;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Notification.Model;
using PeldaRia.Utils;
using UnityEngine;

namespace Sydenor.UI.Notification.PopUp
{
    public class PopUpViewModel
    {
        public int? Coins { get; private set; } = null;
        public int? Experience { get; private set; } = null;
        public List<PartDetailData> Parts { get; private set; } = new List<PartDetailData>();
        
        public string Title { get; }
        public string SubTitle { get; }
        public PopUpButtonViewModel PrimaryButton { get; private set; }
        public PopUpButtonViewModel SecondaryButton { get; private set; }
        public string NotificationId { get; }
        public string ImageUrl { get;  }
        public NotificationType Type { get; }

        public PopUpViewModel(string title, string subtitle, string imageUrl, string notificationId, NotificationType type)
        {
            Title = title;
            SubTitle = subtitle;
            ImageUrl = imageUrl;
            NotificationId = notificationId;
            Type = type;
        }

        public void SetRewards(int? coins, int? experience, List<PartDetailData> parts)
        {
            Coins = coins;
            Experience = experience;
            Parts = parts;
        }

        public void SetPrimaryButton(PopUpButtonViewModel viewModel)
        {
            PrimaryButton = viewModel;
        }

        public void SetSecondaryButton(PopUpButtonViewModel viewModel)
        {
            SecondaryButton = viewModel;
        }

        public bool HasValidReward()
        {
            // The method is true when coins or experience is a positive number, or when there is
            // at least one part. For example, coins 0, experience null and no parts give false.
            // Because IsNullOrEmpty is used, a null list passed to SetRewards also counts as no
            // parts.
            return Coins is > 0 || Experience is > 0 || !Parts.IsNullOrEmpty();
        }

        public bool ShouldUseCompletionScreen()
        {
            // The choice depends only on the notification type, whatever rewards are set.
            return Type == NotificationType.EntityCompleted ;
        }
    }
}
