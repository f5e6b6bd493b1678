/*
 * Drives one challenge slot in the progress report: badge images, a title, and a bar that shows
 * progress from before the ride next to the progress gained in it. Set stores the view model in
 * Model even when it is null, so tooltip lookups can tell empty slots apart, and it hides the slot
 * in that case. A challenge whose segments cannot track partial progress gets a segmented bar with
 * one element per segment. Every other challenge gets a continuous bar with two overlaid widths,
 * and a class on the root switches between the two looks.
 */
using System.Linq;
using Sydenor.Backend.ProgressReport.Model;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.ProgressReport
{
    public class ProgressReportChallengeItem : UitkTemplateScript
    {
        private const string SegmentedClass = "progress-report-challenges__slot--segmented";
        private const string SegmentClass = "progress-report-challenges__segment";
        private const string SegmentSpacedClass = "progress-report-challenges__segment--spaced";
        private const string SegmentDoneClass = "progress-report-challenges__segment--done";
        private const string SegmentGainedClass = "progress-report-challenges__segment--gained";

        private readonly RemoteImage badgeGlow;
        private readonly RemoteImage badgeImage;
        private readonly Label titleLabel;
        private readonly VisualElement segmentedBar;
        private readonly VisualElement progressBarActive;
        private readonly VisualElement progressBarPrevious;

        /// <summary>
        /// Read by ProgressReportChallengesWidget to fill the tooltip for this slot.
        /// </summary>
        public ProgressReportChallengeViewModel Model { get; private set; }

        public ProgressReportChallengeItem(VisualElement root)
            : base(root)
        {
            var badge = root.AssertQ("Badge");
            badgeGlow = badge.AssertQ<RemoteImage>("Glow");
            badgeImage = badge.AssertQ<RemoteImage>("Image");
            titleLabel = root.AssertQ<Label>("Title");
            segmentedBar = root.AssertQ("SegmentedBar");
            var progressBar = root.AssertQ("ProgressBar");
            progressBarActive = progressBar.AssertQ("Active");
            progressBarPrevious = progressBar.AssertQ("Previous");

            SetDisplay(false);
        }

        public void Set(ProgressReportChallengeViewModel challenge)
        {
            Model = challenge;

            if (challenge == null)
            {
                SetDisplay(false);
                return;
            }

            SetDisplay(true);
            badgeGlow.Url = challenge.BadgeUrl;
            badgeImage.Url = challenge.BadgeUrl;
            titleLabel.text = challenge.Title;

            // Only challenges whose segments lack partial progress use the segmented bar;
            // challenges with progressable segments fall back to the percentage bar.
            var segmented = challenge.HasSegments && !challenge.HasProgressableSegments;
            Root.EnableInClassList(SegmentedClass, segmented);

            if (segmented)
            {
                SetSegments(challenge);
                return;
            }

            SetProgress(challenge);
        }

        private void SetSegments(ProgressReportChallengeViewModel challenge)
        {
            // Cleared first so that a repeated Set does not append new segments to the old ones.
            segmentedBar.Clear();
            var completed = challenge.Segments.Count(x => x.Finished);
            // Counts the segments finished before this ride by subtracting the count from the
            // ride, floored at zero. Example: 5 segments, 3 finished and 2 completed in the ride
            // give previousCount 1. Segment 0 is then done, segments 1 and 2 are gained, and 3 and
            // 4 stay plain.
            var previousCount = Mathf.Max(0, completed - (challenge.SegmentsCompletedInRide ?? 0));
            for (int i = 0; i < challenge.Segments.Count; i++)
            {
                var segment = new VisualElement
                {
                    name = "Segment",
                    pickingMode = PickingMode.Ignore
                };
                segment.AddToClassList(SegmentClass);
                segment.EnableInClassList(SegmentSpacedClass, i > 0);
                segment.EnableInClassList(SegmentDoneClass, i < previousCount);
                segment.EnableInClassList(SegmentGainedClass, i >= previousCount && i < completed);
                segmentedBar.Add(segment);
            }
        }

        private void SetProgress(ProgressReportChallengeViewModel challenge)
        {
            var progress = Mathf.Clamp01(challenge.Progress);
            // Both widths are shares of the whole bar, since Previous and Active are siblings.
            // Example: progress 0.7 with 0.2 gained gives widths of 70% and 50%. A gain above the
            // progress floors the previous part at zero.
            var previousProgress = Mathf.Max(0, progress - (challenge.ProgressGained ?? 0));
            progressBarActive.style.width = Length.Percent(progress * 100);
            progressBarPrevious.style.width = Length.Percent(previousProgress * 100);
        }
    }
}
