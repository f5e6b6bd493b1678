/*
 * Fills a fixed number of challenge slots with the first challenges of the report, one slot for
 * each Challenge template found in the list at construction. Slots beyond the number of challenges
 * are given null and hide themselves. Layout classes on the list mark when a single challenge is
 * shown or when every slot is filled. Tooltips are built on demand from the Model of the slot
 * under the pointer.
 */
using System;
using System.Linq;
using Sydenor.Backend.ProgressReport.Model;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.ProgressReport
{
    public class ProgressReportChallengesWidget : UitkTemplateScript
    {
        public const string TooltipKey = "ProgressReportChallengeTooltip";

        private const string SingleClass = "progress-report-challenges--single";
        private const string StackedClass = "progress-report-challenges--stacked";

        private readonly VisualElement challengeList;
        private readonly System.Collections.Generic.List<ProgressReportChallengeItem> items;

        public ProgressReportChallengesWidget(VisualElement root)
            : base(root)
        {
            challengeList = root.AssertQ("ChallengeList");
            // The slot count is fixed here; challenges beyond it are never shown.
            items = challengeList.Query<TemplateContainer>("Challenge").ToList()
                .Select(x => new ProgressReportChallengeItem(x))
                .ToList();
            SetDisplay(false);
        }

        public void Set(ProgressReportChallengesViewModel model)
        {
            if (model?.HasChallenges != true)
            {
                // Every slot is cleared before the widget hides, so no stale challenge stays in
                // Model for tooltips.
                SetItems(Array.Empty<ProgressReportChallengeViewModel>());
                SetDisplay(false);
                return;
            }

            SetDisplay(true);
            SetItems(model.Challenges.Take(items.Count).ToList());
        }

        private void SetItems(System.Collections.Generic.IReadOnlyList<ProgressReportChallengeViewModel> shown)
        {
            challengeList.EnableInClassList(SingleClass, shown.Count == 1);
            // Example with three slots: one challenge sets single, three challenges set stacked,
            // and two set neither class.
            challengeList.EnableInClassList(StackedClass, shown.Count == items.Count);

            for (int i = 0; i < items.Count; i++)
            {
                items[i].Set(i < shown.Count ? shown[i] : null);
            }
        }

        public VisualElement GetTooltipContent(string key, VisualElement target, Func<string, VisualTreeAsset> locateAsset)
        {
            if (key != TooltipKey)
            {
                return null;
            }

            // A hidden slot has a null Model, so hovering over it gives no tooltip.
            var challenge = items.FirstOrDefault(x => x.Root.Contains(target))?.Model;
            var asset = challenge == null ? null : locateAsset(key);
            if (asset == null)
            {
                return null;
            }

            var tooltip = new ProgressReportChallengeTooltip(asset.CloneTree());
            tooltip.Set(challenge);

            return tooltip.Root;
        }
    }
}
