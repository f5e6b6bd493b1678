/*
 * Lays out a centered grid of reward tiles. A coins tile and an XP tile are built at
 * initialization, plus one remote image tile per distinct URL. SetRewards appends them in that
 * order to rewardViews. LayoutChildren gives every tile the same square edge from GetRewardSize.
 * Up to three tiles share a single row; more are split into two rows, and the first row takes the
 * rounded-up half. Coins and XP tiles get an icon at two thirds of the edge with the label
 * underneath, while remote images fill their tile.
 */
using System.Collections.Generic;
using System.Linq;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;
using PeldaRia.Utils;
using UnityEngine;

namespace Sydenor.UI.CompletionScreen
{
    public class RewardsView : UIRect
    {
        protected override void Initialize()
        {
            base.Initialize();
            coinsReward = Create<UIRect>(transform, "coinsReward");

            coinsImage = Create<UIImage>(coinsReward.transform);
            coinsImage.name = "coinsImage";
            coinsImage.Sprite = Resources.Load<Sprite>(CoinsImagePath);

            coinsLabel = LabelFactory.Design3.Create(
                coinsReward.transform,
                "coinsLabel",
                LabelStyles.Text18ExtraBold,
                Colors.Design3.Text.Accent);

            xpReward = Create<UIRect>(transform, "xpReward");

            xpImage = Create<UIImage>(xpReward.transform);
            xpImage.name = "xpImage";
            xpImage.Sprite = Resources.Load<Sprite>(ExperienceImagePath);

            xpLabel = LabelFactory.Design3.Create(
                xpReward.transform,
                "xpLabel",
                LabelStyles.Text18ExtraBold,
                Colors.Design3.Text.Positive);
        }

        public void SetRewards(int coins, int xp, params string[] rewardUrl)
        {
            // Duplicate URLs are removed first, so each image appears once. rewardViews is
            // appended to, not cleared.
            rewardUrl = rewardUrl.Distinct().ToArray();

            // A zero or negative amount hides that tile and keeps it out of the layout list.
            coinsReward.gameObject.SetActive(coins > 0);
            xpReward.gameObject.SetActive(xp > 0);

            if (coins > 0)
            {
                // Adds a leading plus and group separators, so 12500 shows as +12,500 under a
                // culture that uses commas.
                coinsLabel.Text = string.Format("+{0:n0}", coins);
                rewardViews.Add(coinsReward);
            }

            if (xp > 0)
            {
                xpLabel.Text = string.Format("+{0:n0}", xp);
                rewardViews.Add(xpReward);
            }

            if (!rewardUrl.IsNullOrEmpty())
            {
                rewardUrl.ForEach(url =>
                {
                    // Each URL gets a new image view parented to this view, which the layout sizes
                    // as a whole tile.
                    var rewardImage = Create<UICachedRawImageView>(transform);
                    rewardImage.Url = url;
                    rewardViews.Add(rewardImage);
                });
            }
        }
        
        private Vector2 GetRewardSize()
        {
            if (rewardViews.IsNullOrEmpty())
            {
                return Vector2.zero;
            }

            if (SingleRowLayout)
            {
                // Example: Width 400, Height 200, three rewards. The available width is 400 - 24 -
                // 8 = 368, so each tile gets floor(368 / 3) = 122. The available height is 200 -
                // 40 = 160, so the edge is 122.
                var totalWidth = Width - (2 * RewardsHorizontalInset) - ((rewardViews.Count - 1) * RewardsSpacing);
                var totalHeight = Height - (2 * MinimumVerticalInset);
                var maxWidth = Mathf.FloorToInt(totalWidth / rewardViews.Count);

                return new Vector2(Mathf.Min(maxWidth, totalHeight), Mathf.Min(maxWidth, totalHeight));
            }
            else
            {
                // Example: five rewards give three per row. With Width 400 and Height 300, the
                // width gives floor((400 - 24 - 8) / 3) = 122 and the height gives (300 - 8) / 2 =
                // 146, so the edge is 122.
                var itemsPerRow = Mathf.CeilToInt(rewardViews.Count / 2f);

                var totalWidth = Width - (2 * RewardsHorizontalInset) - (itemsPerRow - 1) * RewardsSpacing;
                var totalHeight = (Height - 2 * RewardsSpacing) / 2;
                var maxWidth = Mathf.FloorToInt(totalWidth / itemsPerRow);

                return new Vector2(Mathf.Min(maxWidth, totalHeight), Mathf.Min(maxWidth, totalHeight));
            }
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            if (rewardViews.IsNullOrEmpty())
            {
                return;
            }

            var rewardSize = GetRewardSize();

            if (SingleRowLayout)
            {
                var totalWidth = (rewardViews.Count * rewardSize.x) + ((rewardViews.Count - 1) * RewardsSpacing);
                // The row is centered on both axes using the leftover width and height.
                LayoutRow(rewardViews, rewardSize, (Width - totalWidth) / 2, (Height - rewardSize.y) / 2);
            }
            else
            {
                var itemsPerRow = Mathf.CeilToInt(rewardViews.Count / 2f);

                var row1 = rewardViews.Take(itemsPerRow).ToList();
                var totalWidth = (row1.Count * rewardSize.x) + ((row1.Count - 1) * RewardsSpacing);
                // The first row is placed so that two stacked tile heights are centered
                // vertically.
                LayoutRow(row1, rewardSize, (Width - totalWidth) / 2, (Height - rewardSize.y * 2) / 2);

                var row2 = rewardViews.Skip(itemsPerRow).ToList();
                totalWidth = (row2.Count * rewardSize.x) + ((row2.Count - 1) * RewardsSpacing);
                // The second row starts at the bottom of the first. 16 units of gap are added only
                // when the first row holds more than four tiles, and a shorter second row is
                // centered on its own.
                LayoutRow(row2, rewardSize, (Width - totalWidth) / 2, row1.Last().Bottom + (row1.Count > 4 ? 16 : 0));
            }
        }

        private void LayoutRow(List<UIRect> views, Vector2 rewardSize, float leftOffset, float topOffset)
        {
            for (var i = 0; i < views.Count; i++)
            {
                views[i].Size = rewardSize;
                views[i].Left = leftOffset + i * (rewardSize.x + RewardsSpacing);
                views[i].Top = topOffset;
                
                // Remote image tiles take the full tile size and have no icon or label to arrange.
                if (views[i] is UICachedRawImageView)
                {
                    continue;
                }

                var iconImageView = views[i].GetComponentInChildren<UIImage>();
                if (iconImageView == null)
                {
                    return;
                }
                
                // The icon takes two thirds of the tile, top-aligned and centered, and the trimmed
                // label sits directly beneath it.
                iconImageView.Size = rewardSize * 2 / 3;
                iconImageView.Top = 0;
                iconImageView.CenterX = rewardSize.x / 2;

                var label = views[i].GetComponentInChildren<UILabel>();
                if (label == null)
                {
                    return;
                }
                label.TrimSize();
                label.Top = iconImageView.Bottom;
                label.CenterX = rewardSize.x / 2;
            }
        }

        /// <summary>
        /// The null-conditional makes the comparison false if the list were null, which selects the
        /// two-row branch.
        /// </summary>
        private bool SingleRowLayout => rewardViews?.Count <= MaximumSingleRowRewards;

        private readonly List<UIRect> rewardViews = new List<UIRect>();

        private UIRect coinsReward;

        private UIRect xpReward;

        private UIImage coinsImage;

        private UILabel coinsLabel;

        private UIImage xpImage;

        private UILabel xpLabel;

        private const string CoinsImagePath = "Images/Design3/CompletionScreen/reward-coins";

        private const string ExperienceImagePath = "Images/Design3/CompletionScreen/reward-xp";

        private const int RewardsSpacing = 4;

        private const int RewardsHorizontalInset = 12;

        private const int MinimumVerticalInset = 20;

        private const int MaximumSingleRowRewards = 3;
    }
}
