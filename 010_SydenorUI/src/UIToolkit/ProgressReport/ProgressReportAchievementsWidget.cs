/*
 * Shows a row of achievement badges for a progress report and trims the row to the width
 * available. Set rebuilds the row from a view model. It clones one item template for each personal
 * record, then each segment trophy, then each achievement, and keeps the items in shownItems.
 * FitItems hides the items that do not fit and shows a "+N" label counting the hidden ones;
 * SetMaxWidth reruns it whenever the width changes. GetTooltipContent finds the item under the
 * hovered element and lets that item fill a freshly cloned tooltip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.ProgressReport.Model;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.ProgressReport
{
    public class ProgressReportAchievementsWidget : UitkTemplateScript
    {
        public const string TooltipKey = "ProgressReportAchievementTooltip";

        private const float ItemWidth = 72f;
        private const float ItemSpacing = 8f;

        private readonly VisualElement items;
        private readonly VisualTreeAsset itemAsset;
        private readonly Label moreLabel;
        private readonly List<ProgressReportAchievementItem> shownItems = new List<ProgressReportAchievementItem>();

        /// <summary>
        /// Infinite until SetMaxWidth is called, so every item shows until a width is known.
        /// </summary>
        private float maxWidth = float.PositiveInfinity;

        public ProgressReportAchievementsWidget(VisualElement root)
            : base(root)
        {
            items = root.AssertQ("Items");
            // The first child of Items is used only as the item template and is removed right
            // after its asset is read, so the markup must contain one sample item.
            itemAsset = items[0].GetTemplate();
            items.Clear();

            moreLabel = root.AssertQ<Label>("More");
            SetDisplay(false);
        }

        public void Set(ProgressReportAchievementsViewModel achievements)
        {
            items.Clear();
            shownItems.Clear();

            // A null view model and one with nothing to show both hide the widget, after the row
            // has already been emptied.
            if (achievements?.HasAny != true)
            {
                SetDisplay(false);
                return;
            }

            SetDisplay(true);

            if (achievements.HasPersonalRecords)
            {
                foreach (var record in achievements.PersonalRecords)
                {
                    AddItem().Set(record);
                }
            }

            foreach (var segment in achievements.SegmentTrophies)
            {
                AddItem().Set(segment);
            }

            if (achievements.HasAchievements)
            {
                foreach (var progressReportAchievementViewModel in achievements.Achievements)
                {
                    AddItem().Set(progressReportAchievementViewModel);
                }
            }

            FitItems();
        }

        public void SetMaxWidth(float width)
        {
            // NaN widths are ignored, and a width nearly equal to the current one skips the refit.
            if (float.IsNaN(width) || Mathf.Approximately(width, maxWidth))
            {
                return;
            }

            maxWidth = width;
            FitItems();
        }

        private void FitItems()
        {
            // Items plus the gaps between them must fit. With maxWidth 300 this gives (300 + 8) /
            // (72 + 8) = 3.85, floored to 3 slots, and at least one slot is always counted.
            int maxVisibleItems = float.IsPositiveInfinity(maxWidth)
                ? int.MaxValue
                : Mathf.Max(1, Mathf.FloorToInt((maxWidth + ItemSpacing) / (ItemWidth + ItemSpacing)));
            int totalCount = shownItems.Count;
            // When items overflow, one slot is given up to the "+N" label. For example, 5 items in
            // 3 slots show 2 items and "+3"; with a single slot only the label remains, reading
            // "+5".
            int visibleCount = totalCount <= maxVisibleItems ? totalCount : maxVisibleItems - 1;

            for (int i = 0; i < totalCount; i++)
            {
                shownItems[i].Root.SetDisplay(i < visibleCount);
            }

            moreLabel.SetDisplay(visibleCount < totalCount);
            // The text is written even when the label is hidden, and then reads "+0".
            moreLabel.text = $"+{totalCount - visibleCount}";
        }

        public VisualElement GetTooltipContent(string key, VisualElement target, Func<string, VisualTreeAsset> locateAsset)
        {
            if (key != TooltipKey)
            {
                return null;
            }

            // Returns null for another key, for a target that lies outside every item, or when no
            // asset is found for the key.
            var item = shownItems.FirstOrDefault(x => x.Root.Contains(target));
            var asset = item == null ? null : locateAsset(key);
            if (asset == null)
            {
                return null;
            }

            var tooltip = new ProgressReportAchievementTooltip(asset.CloneTree());
            item.SetTooltip(tooltip);

            return tooltip.Root;
        }

        private ProgressReportAchievementItem AddItem()
        {
            // The flag is true for every item added after the first child of the row.
            var item = new ProgressReportAchievementItem(itemAsset.CloneTree(), items.childCount > 0);
            items.Add(item.Root);
            shownItems.Add(item);
            return item;
        }
    }
}
