/*
 * Renders one challenge entry and animates the progress gained in a ride, either as discrete
 * segments that fade in or as one or more progress bars. Set chooses the mode and builds the
 * visuals, keeping lists of the bars, the newly gained segments and the newly completed bars.
 * SetGainShown then draws any fraction of the gain, FillMs tells the stage how long to tween it,
 * and GetBurstTarget names the element for the celebration burst.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using R = Sydenor.Backend.Translation.I18n;
using Sydenor.Backend.Challenge.Models;
using Sydenor.Backend.ProgressReport.Model;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.ProgressReport.Animated
{
    public class ProgressReportAnimatedChallengeItem : UitkTemplateScript
    {
        private const string SegmentedClass = "progress-report-animated__challenge--segmented";
        private const string SegmentClass = "progress-report-animated__segment";
        private const string SegmentSpacedClass = "progress-report-animated__segment--spaced";
        private const string SegmentDoneClass = "progress-report-animated__segment--done";
        private const string SegmentGainedClass = "progress-report-animated__segment-gained";
        private const string SegmentProgressClass = "progress-report-animated__segment-progress";
        private const string SegmentProgressSpacedClass = "progress-report-animated__segment-progress--spaced";

        private const int SegmentFadeMs = 500;

        private readonly RemoteImage badgeImage;
        private readonly Label titleLabel;
        private readonly VisualElement segmentedBar;
        private readonly Label segmentedCurrentLabel;
        private readonly Label segmentedTargetLabel;
        private readonly VisualElement segmentProgressList;
        private readonly VisualTreeAsset segmentProgressAsset;

        private readonly List<VisualElement> gainedSegments = new();
        private readonly List<ProgressReportAnimatedBar> bars = new();
        private readonly List<ProgressReportAnimatedBar> completedBars = new();

        private bool segmented;
        private int completedBefore;
        private VisualElement lastGainedSegment;

        public bool HasProgressInRide { get; private set; }

        /// <summary>
        /// In segment mode, each newly gained segment gets a fixed fade time; in bar mode, the
        /// slowest bar sets the duration.
        /// </summary>
        public int FillMs => segmented
            ? gainedSegments.Count * SegmentFadeMs
            : bars.Select(x => x.FillMs).DefaultIfEmpty(0).Max();

        public ProgressReportAnimatedChallengeItem(VisualElement root) : base(root)
        {
            badgeImage = root.AssertQ<RemoteImage>("Badge");
            titleLabel = root.AssertQ<Label>("Title");
            var segmentedProgress = root.AssertQ("SegmentedProgress");
            segmentedBar = segmentedProgress.AssertQ("SegmentedBar");
            segmentedCurrentLabel = segmentedProgress.AssertQ<Label>("Current");
            segmentedTargetLabel = segmentedProgress.AssertQ<Label>("Target");
            segmentProgressList = root.AssertQ("Segments");
            // The first child in the markup serves only as the template for bar rows and is
            // removed; rows are cloned in later.
            segmentProgressAsset = segmentProgressList[0].GetTemplate();
            segmentProgressList.Clear();
        }

        public void Set(ProgressReportChallengeViewModel challenge)
        {
            HasProgressInRide = challenge.HasProgressInRide;
            badgeImage.Url = challenge.BadgeUrl;
            titleLabel.text = challenge.Title;
            // Segments are drawn as blocks only when they have no progress of their own;
            // progressable segments each get their own bar.
            segmented = challenge.HasSegments && !challenge.HasProgressableSegments;
            Root.EnableInClassList(SegmentedClass, segmented);
            if (segmented)
                SetSegments(challenge);
            else
                SetSegmentProgress(challenge);
            SetGainShown(0f);
        }

        public void SetGainShown(float t)
        {
            if (!segmented)
            {
                // All bars move at the rate of the largest gain, so smaller gains finish early.
                // With a largest gain of 0.6 and a bar gain of 0.2, that bar is full from t ≈ 0.33
                // onward. A bar with no gain is drawn in its final state.
                var max = bars.Select(x => x.Gain).DefaultIfEmpty(0f).Max();
                foreach (var bar in bars)
                    bar.SetGainShown(bar.Gain > 0f ? Mathf.Clamp01(t * max / bar.Gain) : 1f);
                return;
            }

            var shown = gainedSegments.Count * t;
            for (var i = 0; i < gainedSegments.Count; i++)
                gainedSegments[i].style.opacity = Mathf.Clamp01(shown - i);
            // The small tolerance counts a segment as soon as shown reaches its whole number
            // despite float rounding.
            var current = completedBefore + Mathf.FloorToInt(shown + 0.001f);
            segmentedCurrentLabel.text = current.ToString("N0");
        }

        public VisualElement GetBurstTarget()
        {
            // This may be null: when no segment was gained in segment mode, or when no bar crossed
            // completion in bar mode.
            return segmented ? lastGainedSegment : completedBars.FirstOrDefault()?.Fill;
        }

        private void SetSegments(ProgressReportChallengeViewModel challenge)
        {
            segmentedBar.Clear();
            gainedSegments.Clear();
            completedBefore = 0;
            lastGainedSegment = null;
            
            segmentedTargetLabel.text = $"/ {challenge.Segments.Count:N0}";
            
            for (var i = 0; i < challenge.Segments.Count; i++)
            {
                var finished = challenge.Segments[i].Finished;
                // When SegmentsBefore is shorter than Segments, a missing entry takes the current
                // state, so that segment shows no gain.
                var before = i < challenge.SegmentsBefore.Count ? challenge.SegmentsBefore[i].Finished : finished;
                var segment = new VisualElement { name = "Segment", pickingMode = PickingMode.Ignore };
                segment.AddToClassList(SegmentClass);
                segment.EnableInClassList(SegmentSpacedClass, i > 0);
                segment.EnableInClassList(SegmentDoneClass, before);
                // A segment finished before the ride counts toward the starting counter. A segment
                // finished only now gets a Gained overlay that SetGainShown fades in, and the last
                // of these becomes the burst target.
                if (before)
                {
                    completedBefore++;
                }
                else if (finished)
                {
                    var gained = new VisualElement { name = "Gained", pickingMode = PickingMode.Ignore };
                    gained.AddToClassList(SegmentGainedClass);
                    segment.Add(gained);
                    gainedSegments.Add(gained);
                    lastGainedSegment = segment;
                }
                segmentedBar.Add(segment);
            }
        }

        private void SetSegmentProgress(ProgressReportChallengeViewModel challenge)
        {
            segmentProgressList.Clear();
            bars.Clear();
            completedBars.Clear();
            // A challenge without segments gets a single bar without labels. It counts as
            // completed only if this ride took it across 1.
            if (!challenge.HasSegments)
            {
                var previousProgress = GetPreviousProgress(challenge);
                var bar = AddSegmentProgress(previousProgress, challenge.Progress, null, null);
                if (challenge.Progress >= 1f && previousProgress < 1f)
                    completedBars.Add(bar);
                return;
            }

            for (var i = 0; i < challenge.Segments.Count; i++)
            {
                var segment = challenge.Segments[i];
                var before = i < challenge.SegmentsBefore.Count ? challenge.SegmentsBefore[i] : segment;
                // The target label reads as "/ target", with the unit appended only when there is
                // one.
                var (targetText, current, unitText) = segment.GetProgressParts(UnitSystem);
                var target = string.IsNullOrWhiteSpace(unitText)
                    ? "/ " + targetText
                    : "/ " + targetText + " " + unitText;
                var bar = AddSegmentProgress(before.GetProgress(), segment.GetProgress(), current, target);
                // Only segments that became finished during this ride are candidates for the
                // burst.
                if (segment.Finished && !before.Finished)
                    completedBars.Add(bar);
            }
        }

        private ProgressReportAnimatedBar AddSegmentProgress(float previousProgress, float progress, string current,
            string target)
        {
            var item = segmentProgressAsset.CloneTree();
            item.AddToClassList(SegmentProgressClass);
            // Every row except the first gets spacing, based on how many bars already exist.
            item.EnableInClassList(SegmentProgressSpacedClass, bars.Count > 0);
            var currentLabel = item.AssertQ<Label>("Current");
            var targetLabel = item.AssertQ<Label>("Target");
            // A null current or target hides its label.
            currentLabel.SetDisplay(current != null);
            targetLabel.SetDisplay(target != null);
            currentLabel.text = current;
            targetLabel.text = target;
            var bar = new ProgressReportAnimatedBar(item.AssertQ("ProgressBar"));
            bar.Set(previousProgress, progress);
            bars.Add(bar);
            segmentProgressList.Add(item);
            return bar;
        }

        private static float GetPreviousProgress(ProgressReportChallengeViewModel challenge)
        {
            // The earlier progress is the current progress minus the gain, floored at zero. For
            // example, 0.7 and 0.3 give 0.4, a gain of 0.9 gives 0, and a missing gain gives 0.7.
            return Math.Max(0f, challenge.Progress - (challenge.ProgressGained ?? 0f));
        }
    }
}
