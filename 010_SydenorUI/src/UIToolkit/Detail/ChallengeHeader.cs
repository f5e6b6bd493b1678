/*
 * Fills a challenge detail page header from a ChallengeHeaderViewModel. The constructor looks up
 * each named element once. It keeps the first child of Tags and of ProgressView as clone
 * templates, then empties both, and registers Set to run whenever the header container is loaded.
 * Set rebuilds the tags and the progress area from scratch, fills the texts, the optional reward
 * image and the stat rows through ChallengeFormatter, and then draws progress. Progress takes one
 * of three forms: a bar per segment for combo challenges, a single bar for one progressable
 * segment, or otherwise a row of boxes with a finished count.
 */
using System.Linq;
using Sydenor.Backend.Challenge.Models;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Translation;
using Sydenor.UI.Challenge.Common;
using Sydenor.UI.Challenge.Content;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Tiles.Parts;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Detail.Components;
using PeldaRia.Utils.Units;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Detail
{
    public class ChallengeHeader : DetailContainerScript
    {
        readonly VisualElement tags;
        readonly VisualTreeAsset tagAsset;
        readonly VisualElement progressView;
        readonly VisualTreeAsset progressLabelAsset;
        readonly VisualElement badgeRewardContainer;
        readonly RemoteImage badge;
        readonly RemoteImage reward;
        readonly Label rewardText;
        readonly Label topText;
        readonly Label exactTimeLabel;
        readonly Label title;
        readonly DescriptionElement description;
        readonly VisualElement joinedRiders;
        readonly VisualElement segmentCount;
        readonly VisualElement experience;
        readonly VisualElement coins;
        readonly Label ridersLabel;
        readonly Label segmentLabel;
        readonly Label experienceLabel;
        readonly Label coinsLabel;

        /// <summary>
        /// Chains to the one-argument constructor first, so the load callback and all element
        /// lookups exist before InitContainer hands over the container.
        /// </summary>
        public ChallengeHeader(VisualElement root, DetailPageHeaderContainer<ChallengeHeaderViewModel> container): this(root)
        {
            InitContainer(container);
        }

        public ChallengeHeader(VisualElement root): base(root)
        {
            RegisterContainerLoaded<DetailPageHeaderContainer<ChallengeHeaderViewModel>>(Set);

            tags = root.AssertQ("Tags");
            // The first child in the markup is used only as a template. It must be captured before
            // Clear removes it, because Set clones it once per tag.
            tagAsset = tags[0].GetTemplate();
            tags.Clear();

            progressView = root.AssertQ("ProgressView");
            progressLabelAsset = progressView[0].GetTemplate();
            progressView.Clear();

            badgeRewardContainer = root.AssertQ("BadgeRewardContainer");
            badge = badgeRewardContainer.AssertQ<RemoteImage>("Badge");
            reward = badgeRewardContainer.AssertQ<RemoteImage>("Reward");
            rewardText = reward.AssertQ<Label>("RewardText");
            topText = root.AssertQ<Label>("TopText");
            exactTimeLabel = root.AssertQ<Label>("ExactTimeLabel");
            title = root.AssertQ<Label>("Title");
            description = new DescriptionElement(root.AssertQ("Description"));
            joinedRiders = root.AssertQ("JoinedRiders");
            segmentCount = root.AssertQ("SegmentCount");
            experience = root.AssertQ("Experience");
            coins = root.AssertQ("Coins");
            ridersLabel = joinedRiders.AssertQ<Label>();
            segmentLabel = segmentCount.AssertQ<Label>();
            experienceLabel = experience.AssertQ<Label>();
            coinsLabel = coins.AssertQ<Label>();
        }

        void Set(DetailPageHeaderContainer<ChallengeHeaderViewModel> container)
        {
            var viewModel = container.Data;

            // Set can run on every container load, so old tags and progress rows are removed
            // first. Without this they would pile up.
            ClearContainers();

            // When neither tag applies, the tags row is hidden rather than left as an empty strip.
            tags.SetDisplay(viewModel.IsCompleted || viewModel.IsSigned);

            if (viewModel.IsCompleted)
            {
                var doneTag = new Tag(tagAsset.CloneTree(), I18n.Get("DoneTag"),
                    Colors.Design3.NonContextual.JonquilYellow.Default, Colors.Design3.Text.OnColor,
                    "Images/Vector/icon-yes-bold", Colors.Design3.Icon.OnColor);
                tags.Add(doneTag.Root);
            }

            if (viewModel.IsSigned)
            {
                var joinedTag = new Tag(tagAsset.CloneTree(), I18n.Get("JoinedTag"),
                    Colors.Design3.NonContextual.Eucalyptus.Default, Colors.Design3.Text.OnColor,
                    "Images/Vector/icon-yes-bold", Colors.Design3.Icon.OnColor);
                tags.Add(joinedTag.Root);
            }

            // Passes the raw challenge data, not the view model, to both time helpers.
            topText.text = ChallengeTimeHelper.GetChallengeTimeStatusText(viewModel.Data, true);
            exactTimeLabel.text = ChallengeTimeHelper.GetChallengeExactTimeText(viewModel.Data);
            title.text = viewModel.Title.ToUpper();
            badge.Url = viewModel.LogoUrl;

            // The reward image, its title and the reward styling classes are applied only when a
            // rewards preview exists.
            if (viewModel.PartRewardsPreview != null)
            {
                reward.Url = viewModel.PartRewardsPreview.ImageUrl;
                rewardText.text = I18n.Get("AchievementDetailRewardTitle");
                badgeRewardContainer.AddToClassList("show-reward");
                badge.AddToClassList("reward");
                reward.SetDisplay(true);
            }

            description.SetText(viewModel.Description);

            var formatter = new ChallengeFormatter(viewModel.Data);

            joinedRiders.SetDisplay(formatter.JoinedRiders.ShouldShow);
            ridersLabel.text = formatter.JoinedRiders.GetFormattedValue();
            
            // Needs both the formatter's flag and no segment reporting IsProgressable. One
            // progressable segment is enough to hide the count. An empty segment list passes the
            // All check.
            segmentCount.SetDisplay(formatter.SegmentCount.ShouldShow && viewModel.ChallengeSegments.All(s => !s.IsProgressable()));
            segmentLabel.text = formatter.SegmentCount.GetFormattedValue();

            experience.SetDisplay(formatter.Experience.ShouldShow);
            experienceLabel.text = formatter.Experience.GetFormattedValue();

            coins.SetDisplay(formatter.Coins.ShouldShow);
            coinsLabel.text = formatter.Coins.GetFormattedValue();

            // UnitSystem comes from the base class and decides the units used in the progress
            // labels.
            SetProgressView(viewModel, UnitSystem);
        }

        private void SetProgressView(ChallengeHeaderViewModel data, UnitSystem unitSystem)
        {
            // Combo challenges get a bar and a label for every segment. Only the first label gets
            // a right margin of 48, and the others get 0. The return skips the single-bar and box
            // layouts.
            if (data.IsCombo)
            {
                for (int i = 0; i < data.ChallengeSegments.Count; i++)
                {
                    this.AddProgressBar((float)data.ChallengeSegments[i].TargetValue, (float)data.ChallengeSegments[i].Value);
                    var label = data.ChallengeSegments[i].GetProgressParts(unitSystem);
                    float rightMargin = 0;
                    if (i == 0)
                    {
                        rightMargin = 48;
                    }
                    this.AddProgressLabel(label.Item1, label.Item2, label.Item3, false, rightMargin);
                }
                return;
            }

            // A challenge with exactly one segment that is progressable gets one bar with a
            // value/target label. Several segments fall through to the box layout.
            if (data.ChallengeSegments.Count == 1 && data.ChallengeSegments[0].IsProgressable())
            {
                this.AddProgressBar((float)data.ChallengeSegments[0].TargetValue, (float)data.ChallengeSegments[0].Value);
                var label = data.ChallengeSegments[0].GetProgressParts(unitSystem);
                this.AddProgressLabel(label.Item1, label.Item2, label.Item3);
                return;
            }

            var completedSegments = 0;
            foreach (var segment in data.ChallengeSegments)
            {
                if (segment.Finished)
                {
                    completedSegments++;
                }
            }

            // Boxes are filled from the left by counting down, so the first N boxes are marked
            // completed whichever segments actually finished. For example, with 4 segments and 2
            // finished, the counter goes 2,1,0,-1 and gives completed, completed, empty, empty.
            // Only the final box gets the "last" class.
            for (var i = 0; i < data.ChallengeSegments.Count; i++)
            {
                if (i == data.ChallengeSegments.Count - 1)
                {
                    this.AddProgressBox(completedSegments > 0, true);
                }

                else
                {
                    this.AddProgressBox(completedSegments > 0, false);
                }
                completedSegments--;
            }
            // Shows the finished count against the total, for example "2" and "/4", with the icon
            // and no unit.
            this.AddProgressLabel(data.ChallengeSegments.Count.ToString(), data.ChallengeSegments.Count(x => x.Finished).ToString(), null, true);
        }

        /// <summary>
        /// Builds a bar with an empty title whose fill is value relative to highValue. Both come
        /// from the segment's current and target values cast to float.
        /// </summary>
        private void AddProgressBar(float highValue, float value)
        {
            var progress = new ProgressBar();
            progress.AddToClassList("default");
            progress.AddToClassList("challenge");
            progress.title = "";
            progress.highValue = highValue;
            progress.value = value;

            progressView.Add(progress);
        }

        private void AddProgressBox(bool isCompleted, bool isLast)
        {
            var box = new VisualElement();
            box.AddToClassList("progress-box");
            if (isCompleted)
            {
                box.AddToClassList("completed");
            }
            if (isLast)
            {
                box.AddToClassList("last");
            }

            progressView.Add(box);
        }

        private void AddProgressLabel(string total, string completed, string unit = null, bool showIcon = false, float marginRight = 0)
        {
            // Without a unit the total is compact, e.g. "/10". With one it is spaced, e.g. total
            // "10" and unit "km" give " / 10 km".
            var totalLabel = string.IsNullOrEmpty(unit) ? $"/{total}" : $" / {total} {unit}";
            var row = new ChallengeProgressLabel(progressLabelAsset.CloneTree(), completed, totalLabel, showIcon, marginRight);
            progressView.Add(row.Root);
        }

        /// <summary>
        /// Clears only the tags and progress rows. Texts, images and stat rows are overwritten by
        /// Set instead.
        /// </summary>
        void ClearContainers()
        {
            tags.Clear();
            progressView.Clear();
        }
    }
}
