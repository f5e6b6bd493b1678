/*
 * Builds the tooltip content for a challenge: a floored completion percentage and, for segmented
 * challenges, lines of text below it. A challenge without segments shows the percentage alone. One
 * whose segments lack partial progress gets a single line counting finished segments. One with
 * progressable segments gets a "value / target" line per segment, with its unit when there is one.
 */
using System;
using System.Linq;
using Sydenor.Backend.Challenge.Models;
using Sydenor.Backend.ProgressReport.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.ProgressReport
{
    public class ProgressReportChallengeTooltip : UitkTemplateScript
    {
        private const string LineClass = "progress-report-challenges__tooltip-line";

        private readonly Label percentageLabel;
        private readonly VisualElement lines;

        public ProgressReportChallengeTooltip(VisualElement root)
            : base(root)
        {
            percentageLabel = root.AssertQ<Label>("Percentage");
            lines = root.AssertQ("Lines");
            // The root is run through automatic translation once, when the tooltip is built.
            UitkScreen.AutomaticTranslation(root);
        }

        public void Set(ProgressReportChallengeViewModel challenge)
        {
            // Progress is clamped and then floored, so 0.456 shows 45% and 1.2 shows 100%.
            percentageLabel.text = $"{Mathf.FloorToInt(Mathf.Clamp01(challenge.Progress) * 100)}%";
            // Lines are cleared on every call, so the tooltip can be filled again.
            lines.Clear();

            if (!challenge.HasSegments)
            {
                return;
            }

            if (!challenge.HasProgressableSegments)
            {
                AddLine(GetCompletedSegmentsText(challenge));
                return;
            }

            foreach (var segment in challenge.Segments)
            {
                // Target, value and unit come from the segment, expressed in the current unit
                // system.
                var (target, value, unit) = segment.GetProgressParts(UnitSystem);
                AddLine(string.IsNullOrWhiteSpace(unit) ? $"{value} / {target}" : $"{value} / {target} {unit}");
            }
        }

        private static string GetCompletedSegmentsText(ProgressReportChallengeViewModel challenge)
        {
            var totalCount = challenge.Segments.Count;
            var completedCount = challenge.Segments.Count(x => x.Finished);
            // Workout wording is used only when every segment is a workout; any other mix uses
            // route wording. The total count is passed before the completed count.
            var key = challenge.Segments.All(x => x.SegmentType == ChallengeSegmentType.Workout)
                ? "ProgressReportChallengesWorkoutsDone"
                : "ProgressReportChallengesRoutesDone";
            return I18n.Get(key, totalCount, completedCount);
        }

        private void AddLine(string text)
        {
            var line = new Label(text)
            {
                name = "Line"
            };
            line.AddToClassList("bold24", "default", LineClass);
            lines.Add(line);
        }
    }
}
