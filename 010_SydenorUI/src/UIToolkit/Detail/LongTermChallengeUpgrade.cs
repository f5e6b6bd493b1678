/*
 * Shows a detail panel listing the yearly-plan rewards for the stages the user has already
 * completed, and a button that leads to the subscription screen. The container-taking constructor
 * finishes the field setup in the other constructor first, then calls InitContainer. Set runs on
 * each container load: it clears earlier part images, picks the stages, totals their coins and
 * experience, and adds one image per part. When no stage qualifies, a generic image replaces the
 * preview.
 */
using System.Linq;
using Sydenor.Backend.LongTermChallenge.Content.Container;
using Sydenor.Backend.LongTermChallenge.Model;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Subscription.Command;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Detail
{
    public class LongTermChallengeUpgrade : DetailContainerScript
    {
        private readonly IAppCommandDispatcher commandDispatcher;
        private readonly VisualElement genericImage;
        private readonly VisualElement rewardsPreview;
        private readonly Label coinLabel;
        private readonly Label xpLabel;

        public LongTermChallengeUpgrade(VisualElement root, LongTermChallengeUpgradeContainer container) : this(root)
        {
            // The chained constructor has already assigned every field, so Set can safely use them
            // if InitContainer triggers it.
            InitContainer(container);
        }

        public LongTermChallengeUpgrade(VisualElement root) : base(root)
        {
            RegisterContainerLoaded<LongTermChallengeUpgradeContainer>(Set);

            commandDispatcher = UIController.Instance.AppCommandDispatcher;

            root.AssertQ<Button>().Clicked(UpgradeToYearly);

            genericImage = root.AssertQ("GenericImage");
            rewardsPreview = root.AssertQ("RewardsPreview");
            coinLabel = root.AssertQ("Coins").AssertQ<Label>("Value");
            xpLabel = root.AssertQ("Xp").AssertQ<Label>("Value");
        }

        private void Set(LongTermChallengeUpgradeContainer container)
        {
            // Only RemoteImage children are removed. These are the images added by earlier Set
            // calls, so reloading does not duplicate them, while the coin and xp elements stay.
            rewardsPreview.ChildrenList().Where(x => x is RemoteImage).ToList().ForEach(x => x.RemoveFromHierarchy());
            
            var data = container.Data.Data;
            // Take uses the number of completed user stages, not their positions. For example,
            // with 5 stages and 2 completed anywhere, the first 2 stages are considered, and then
            // only those whose yearly rewards contain something.
            var stages = data.Stages
                .Take(data.UserData.Stages.Count(s => s.HasCompleted))
                .Where(x => x.YearlyPlanRewards.ContainsReward()).ToList();

            if (!stages.Any())
            {
                genericImage.SetDisplay(true);
                rewardsPreview.SetDisplay(false);
                return;
            }
            genericImage.SetDisplay(false);
            rewardsPreview.SetDisplay(true);
            
            var coins = stages.Sum(x => x.YearlyPlanRewards?.Coins ?? 0);
            var xps = stages.Sum(x => x.YearlyPlanRewards?.Experience ?? 0);
            
            coinLabel.text = $"+{coins}";
            // Each total hides its whole parent element when it is zero, so a panel with only
            // parts shows no "+0".
            coinLabel.parent.SetDisplay(coins > 0);
            
            xpLabel.text = $"+{xps}";
            xpLabel.parent.SetDisplay(xps > 0); 
            
            // Stages with null rewards or null parts contribute nothing, and empty urls are
            // dropped before the 96×96 images are created.
            foreach(var imgUrl in stages
                        .SelectMany(x => x.YearlyPlanRewards?.Parts?.Select(p => p.ImageUrl) ?? Enumerable.Empty<string>())
                        .Where(x => !string.IsNullOrEmpty(x))
                        .ToList())
            {
                var image = new RemoteImage {
                    Url = imgUrl,
                    style = {
                        width = 96,
                        height = 96,
                    }
                };
                rewardsPreview.Add(image);
            }
        }

        private void UpgradeToYearly()
        {
            // The screen stack is popped back to its first screen before the subscription command
            // is sent.
            Screens.PopToFirst();
            commandDispatcher.Dispatch(new ShowSubscriptionCommand());
        }
    }
}
