/*
 * Fills an achievement detail header from a DetailPageHeaderContainer. The constructor finds all
 * labels, images and containers once and registers Set to run when the container loads. Set then
 * writes the title, description, coin and trophy rewards, status tags, badge and reward images,
 * and progress. The first child of Tags serves only as a template: it is removed, and new tags are
 * cloned from it on every Set.
 */
using Sydenor.Backend.Achievement;
using Sydenor.Backend.Achievement.Model;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Translation;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Tiles.Parts;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Detail
{
    public class AchievementHeader : DetailContainerScript
    {
        /// <summary>
        /// Chains to the one-argument constructor first, so the loaded handler is registered before
        /// InitContainer is called.
        /// </summary>
        public AchievementHeader(VisualElement root, DetailPageHeaderContainer<AchievementHeaderViewModel> container) : this(root)
        {
            InitContainer(container);
        }

        public AchievementHeader(VisualElement root) : base(root)
        {
            RegisterContainerLoaded<DetailPageHeaderContainer<AchievementHeaderViewModel>>(Set);
            tags = root.AssertQ("Tags");
            // The template is read before Clear removes it, and the Tags element in the asset
            // needs at least one child for tags[0] to exist.
            tagAsset = tags[0].GetTemplate();
            tags.Clear();
            
            title = root.AssertQ<Label>("Title");
            subtitle = root.AssertQ<Label>("Subtitle");

            progressView = root.AssertQ("ProgressView");
            progressBar = progressView.AssertQ<ProgressBar>();
            progressDone = progressView.AssertQ<Label>("Done");
            progressTotal = progressView.AssertQ<Label>("Total");
            
            badgeRewardContainer = root.AssertQ("BadgeRewardContainer");
            badge = badgeRewardContainer.AssertQ<RemoteImage>("Badge");
            reward = badgeRewardContainer.AssertQ<RemoteImage>("Reward");

            var attributesContainer = root.AssertQ("Attributes");
            // Each count label is the first label under its named container; Set hides that whole
            // container, not just the label.
            coinsLabel = attributesContainer.AssertQ("Coins").AssertQ<Label>();
            trophiesLabel = attributesContainer.AssertQ("Trophies").AssertQ<Label>();
        }

        private readonly VisualElement tags;
        private readonly VisualTreeAsset tagAsset;
        private readonly Label title;
        private readonly Label subtitle;
        private readonly VisualElement progressView;
        private readonly ProgressBar progressBar;
        private readonly Label progressDone;
        private readonly Label progressTotal;
        
        private readonly VisualElement badgeRewardContainer;
        private readonly RemoteImage badge;
        private readonly RemoteImage reward;

        private readonly Label coinsLabel;
        private readonly Label trophiesLabel;

        private void Set(DetailPageHeaderContainer<AchievementHeaderViewModel> container)
        {
            var data = container.Data;
            // With no data, the header keeps whatever it showed before.
            if (data == null)
                return;
            
            title.text = data.Title.ToUpper();
            subtitle.SetTextOrHide(data.Description);

            // Shows the amount with a plus sign, e.g. 50 becomes +50; the whole Coins row is
            // hidden when the amount is zero or less.
            coinsLabel.text = $"+{data.CoinsForCompletion}";
            coinsLabel.parent.SetDisplay(data.CoinsForCompletion > 0);
            trophiesLabel.text = $"+{data.AchievementPointsForCompletion}";
            trophiesLabel.parent.SetDisplay(data.AchievementPointsForCompletion > 0);

            // Tags are rebuilt on every Set, so repeated loads do not stack duplicate tags.
            tags.Clear();
            if (data.IsOutdoor)
            {
                tags.Add(new Tag(tagAsset.CloneTree(), I18n.Get("OutdoorTag"), Sydenor.UI.Common.Consts.Colors.Design3.Background.Canvas, Sydenor.UI.Common.Consts.Colors.Design3.Text.Default).Root);
            }

            // Done and not-unlocked are exclusive. Completed and unlocked shows Done, any locked
            // achievement shows the lock tag, and unlocked but incomplete shows no status tag.
            if (data.IsCompleted && data.IsUnlocked)
            {
                tags.Add(new Tag(tagAsset.CloneTree(), I18n.Get("DoneTag"), Sydenor.UI.Common.Consts.Colors.Design3.NonContextual.JonquilYellow.Default, Sydenor.UI.Common.Consts.Colors.Design3.Text.OnColor, "Images/Vector/icon-yes-bold", Sydenor.UI.Common.Consts.Colors.Design3.Icon.OnColor).Root);
            }
            else if (!data.IsUnlocked)
            {
                tags.Add(new Tag(tagAsset.CloneTree(), I18n.Get("NotUnlockedYetTag"), Sydenor.UI.Common.Consts.Colors.Design3.Background.Canvas, Sydenor.UI.Common.Consts.Colors.Design3.Text.Default, "Images/Vector/icon-lock", Sydenor.UI.Common.Consts.Colors.Design3.Icon.Active).Root);
            }

            // The show-reward class follows whether RewardUrl is empty, and the reward image
            // receives that URL at the end of Set.
            badgeRewardContainer.EnableInClassList("show-reward", !string.IsNullOrEmpty(data.RewardUrl));
            badge.Url = data.BadgeUrl;

            // A total of zero or less hides the progress section, so no bar is shown with a high
            // value of zero.
            if (data.TotalGoalsValuesSum <= 0)
            {
                progressView.SetDisplay(false);
            }
            else
            {
                progressView.SetDisplay(true);
                // The text comes from the achievement type and the unit system, while the bar uses
                // the raw sums; e.g. current 30 of total 100 fills the bar to 30 out of 100.
                var (done, total, unit) = data.Type.GetAchievementProgressStrings(data.CurrentGoalsValuesSum, data.TotalGoalsValuesSum, UnitSystem);
                progressBar.highValue = (float)data.TotalGoalsValuesSum;
                progressBar.value = (float)data.CurrentGoalsValuesSum;
                progressDone.text = done;
                progressTotal.text = $"{total} {unit}";
            }
            
            reward.Url = data.RewardUrl;
        }
    }
}
