/*
 * A tile for one global challenge stage. Set fills in the badge, a title (a distance, or a
 * localized title for the final stage), one coin or XP reward, two rows of reward images and a
 * contribution box, and a click pushes a reward screen for the stage. The contribution box's
 * colour and text classes depend on whether the user completed the stage and whether it is in
 * progress, and completed tiles can get a Done tag. Set can be called again on the same tile, so
 * it resets the opacity and toggles each class both on and off.
 */
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.GlobalChallenge.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.GlobalChallenge;
using UnityEngine;
using UnityEngine.UIElements;
using R = Sydenor.UI.Common.Consts.Colors.Design3.NonContextual;
using I18n = Sydenor.Backend.Translation.I18n;
using Units = Sydenor.Backend.Utils.Units;

namespace Sydenor.UI.UIToolkit.Common.Elements.Tiles
{
    public class GlobalChallengeStageTile : Tile
    {
        /// <summary>
        /// Alpha 41 of 255 makes these faint tints behind the contribution text.
        /// </summary>
        private static readonly Color ContributionColorCompleted = new Color32(252, 205, 0, 41);
        private static readonly Color ContributionColorInProgress = new Color32(52, 212, 156, 41);
        private static readonly Color ContributionColorNotCompleted = new Color32(255, 255, 255, 41);

        /// <summary>
        /// USS class names that are toggled on the title and contribution labels.
        /// </summary>
        private const string TextClassPositive = "positive";
        private const string TextClassAccent = "accent";
        private const string TextClassMuted = "muted";
        private const string TextClassSubtle = "subtle";

        private readonly Image.RemoteImage badgeBackground;
        private readonly Image.RemoteImage badgeImage;

        private readonly Label titleLabel;

        private readonly VisualElement rewardCoins;
        private readonly Label rewardCoinsLabel;

        private readonly VisualElement rewardXp;
        private readonly Label rewardXpLabel;

        private readonly VisualElement rewardListTop;
        private readonly VisualElement rewardListBottom;

        private readonly VisualElement contributionState;
        private readonly Label contributionValue;
        private readonly Label contributionStateLabel;

        /// <summary>
        /// Slots are collected once from the template, so the number of reward images shown is
        /// capped by how many image elements the template contains.
        /// </summary>
        private readonly IReadOnlyList<Image.RemoteImage> virtualRewardImages;
        private readonly IReadOnlyList<Image.RemoteImage> realRewardImages;

        /// <summary>
        /// Clones the tile template that matches the requested size.
        /// </summary>
        public GlobalChallengeStageTile(TileSizeType sizeType, GlobalChallengeStageViewModel data = null) : this(
            UitkTileAssets.GetGlobalChallengeStageTile(sizeType).CloneTree(),
            data
        )
        {
        }

        public GlobalChallengeStageTile(VisualElement root, GlobalChallengeStageViewModel data = null) : base(root)
        {
            badgeBackground = root.AssertQ<Image.RemoteImage>("BadgeBackground");
            badgeImage = root.AssertQ<Image.RemoteImage>("BadgeImage");

            titleLabel = root.AssertQ<Label>("TitleLabel");

            var reward = root.AssertQ("Reward");
            rewardCoins = reward.AssertQ("RewardCoins");
            rewardCoinsLabel = rewardCoins.AssertQ<Label>("ValueLabel");
            rewardXp = reward.AssertQ("RewardXp");
            rewardXpLabel = rewardXp.AssertQ<Label>("ValueLabel");

            rewardListTop = root.AssertQ("RewardListTop");
            rewardListBottom = root.AssertQ("RewardListBottom");
            virtualRewardImages = rewardListTop.Query<Image.RemoteImage>().ToList();
            realRewardImages = rewardListBottom.Query<Image.RemoteImage>().ToList();

            contributionState = root.AssertQ("ContributionState");
            contributionValue = contributionState.AssertQ<Label>("Value");
            contributionStateLabel = contributionState.AssertQ<Label>("State");

            // Data is optional, so a tile can be built empty and filled later with Set.
            if (data != null)
            {
                Set(data);
            }
        }

        public void Set(GlobalChallengeStageViewModel data)
        {
            Analytics = data.Analytics;

            badgeBackground.Url = data.BadgeUrl;
            badgeImage.Url = data.BadgeUrl;
            // Opacity is reset because SetContributionState may dim the badge to 0.4, and a reused
            // tile must not keep that.
            badgeImage.style.opacity = 1;

            // Final stage: a localized title; any other stage: its target distance in the tile's
            // unit system. Either way the text is uppercased.
            titleLabel.text = (
                data.IsFinalStage
                    ? I18n.Get("GlobalChallengeDetailStageFinalTitle")
                    : Units.FormatDistance(data.TargetMeters, UnitSystem)
            ).ToUpper();
            // Locked stages get the subtle style and the final stage gets the accent style.
            titleLabel.EnableInClassList(TextClassSubtle, data.State == GlobalChallengeStageState.Locked);
            titleLabel.EnableInClassList(TextClassAccent, data.IsFinalStage);

            // Only one of coins or XP is shown, and coins take priority: Coins 500 and Experience
            // 200 shows "+500" with XP hidden. N0 adds group separators, for example +1,500.
            if (data.VirtualRewards.Coins > 0)
            {
                rewardCoins.SetDisplay(true);
                rewardCoinsLabel.text = $"+{data.VirtualRewards.Coins:N0}";
                rewardXp.SetDisplay(false);
            }
            else if (data.VirtualRewards.Experience > 0)
            {
                rewardCoins.SetDisplay(false);
                rewardXp.SetDisplay(true);
                rewardXpLabel.text = $"+{data.VirtualRewards.Experience:N0}";
            }
            else
            {
                rewardCoins.SetDisplay(false);
                rewardXp.SetDisplay(false);
            }

            // This counts the virtual reward parts, capped at the number of slots in the top row:
            // 5 parts with 3 slots shows 3. Unused slots are hidden, and if there are no items the
            // whole row is hidden.
            var realItemCount = Mathf.Min(data.VirtualRewards.Parts.Count, virtualRewardImages.Count);
            rewardListTop.SetVisible(realItemCount > 0);
            for (var i = 0; i < virtualRewardImages.Count; i++)
            {
                var value = i < realItemCount;
                virtualRewardImages[i].SetDisplay(value);
                if (value)
                {
                    virtualRewardImages[i].Url = data.VirtualRewards.Parts[i].ImageUrl;
                }
            }

            // Same pattern as above for the real rewards in the bottom row.
            var virtualItemCount = Mathf.Min(data.RealRewards.Count, realRewardImages.Count);
            rewardListBottom.SetVisible(virtualItemCount > 0);
            for (var i = 0; i < realRewardImages.Count; i++)
            {
                var value = i < virtualItemCount;
                realRewardImages[i].SetDisplay(value);
                if (value)
                {
                    realRewardImages[i].Url = data.RealRewards[i].ImageUrl;
                }
            }

            SetContributionState(data);
            AddTags(data);

            // The click handler captures this data, so the screen it opens shows the stage as it
            // was when last set.
            ClickAction = () =>
            {
                var stageScreen = Screens.Create<GlobalChallengeStageRewardScreen>();
                stageScreen.Set(data, UnitSystem);
                Screens.Push(stageScreen);
            };

            Root.DeactivateChildrenPicking();
        }

        private void AddTags(GlobalChallengeStageViewModel data)
        {
            // For the final stage, Done means the user completed it; for any other stage, Done is
            // shown when the stage is Locked.
            var showDone = data.IsFinalStage ? data.IsUserCompleted : data.State == GlobalChallengeStageState.Locked;
            if (showDone)
            {
                AddTag(
                    I18n.Get("DoneTag"),
                    R.JonquilYellow.Default,
                    R.DarkInkBlue.Default,
                    "Images/Vector/icon-yes-bold",
                    R.DarkInkBlue.Default
                );
            }
        }

        private void SetContributionState(GlobalChallengeStageViewModel data)
        {
            if (data.IsFinalStage)
            {
                // For the final stage the box shows completed/total, for example 3/5; only 5/5
                // gets the completed colour, and anything less dims the badge.
                var completed = data.CompletedStages == data.StageCount;
                SetContributionStyle(completed, false);

                contributionState.SetVisible(true);
                contributionValue.text = $"{data.CompletedStages}/{data.StageCount}";
                contributionStateLabel.text = string.Empty;
                if (!completed)
                {
                    badgeImage.style.opacity = 0.4f;
                }

                return;
            }

            // If the user hasn't joined, the state is treated as Unknown and the contribution box
            // is hidden.
            var state = data.HasUserJoined ? data.State : GlobalChallengeStageState.Unknown;
            switch (state)
            {
                case GlobalChallengeStageState.Unknown:
                    contributionState.SetVisible(false);
                    break;

                case GlobalChallengeStageState.Active:
                    // For an active stage, the box shows the contributed distance with the accent
                    // style if the user completed it; otherwise it shows an in-progress label with
                    // the positive style and an empty value.
                    SetContributionStyle(data.IsUserCompleted, true);
                    contributionState.SetVisible(true);
                    if (data.IsUserCompleted)
                    {
                        contributionValue.text = Units.FormatDistance(data.MetersContributed, UnitSystem);
                        // The key is given an empty argument and the result is trimmed, so only
                        // the label text is left.
                        contributionStateLabel.text = I18n.Get("GlobalChallengeDetailStageProgressLabelContribution", string.Empty).Trim();
                    }
                    else
                    {
                        contributionValue.text = string.Empty;
                        contributionStateLabel.text = I18n.Get("GlobalChallengeDetailStageProgressLabelInProgress");
                    }

                    break;

                case GlobalChallengeStageState.Locked:
                    // For a locked stage, the box always shows the contributed distance and the
                    // badge is dimmed; the accent or muted style depends on whether the user
                    // completed the stage.
                    SetContributionStyle(data.IsUserCompleted, false);
                    contributionState.SetVisible(true);
                    contributionValue.text = Units.FormatDistance(data.MetersContributed, UnitSystem);
                    contributionStateLabel.text = I18n.Get("GlobalChallengeDetailStageProgressLabelContribution", string.Empty).Trim();
                    badgeImage.style.opacity = 0.4f;
                    break;
            }
        }

        private void SetContributionStyle(bool userCompleted, bool inProgress)
        {
            // A completed stage takes precedence over an in-progress one: completed gives yellow,
            // in progress but not completed gives green, and anything else gives white.
            contributionState.style.backgroundColor = userCompleted
                ? ContributionColorCompleted
                : inProgress
                    ? ContributionColorInProgress
                    : ContributionColorNotCompleted;

            // For every combination of the two flags, exactly one of positive, accent or muted is
            // enabled, so stale classes from an earlier Set are removed.
            contributionValue.EnableInClassList(TextClassPositive, inProgress && !userCompleted);
            contributionValue.EnableInClassList(TextClassAccent, userCompleted);
            contributionValue.EnableInClassList(TextClassMuted, !userCompleted && !inProgress);

            contributionStateLabel.EnableInClassList(TextClassPositive, inProgress && !userCompleted);
            contributionStateLabel.EnableInClassList(TextClassAccent, userCompleted);
            contributionStateLabel.EnableInClassList(TextClassMuted, !userCompleted && !inProgress);
        }
    }
}
