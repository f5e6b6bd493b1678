/*
 * One weekly-quest row in the animated report. Set works out the quest's value before this ride
 * and whether it was already complete. It also writes the target text and the reward, sets the
 * bar's start and end fractions, and shows the row at its pre-ride state. SetGainShown(t) then
 * moves the bar, the current-value text and the completed styling from that state to the final
 * one. The parent stage calls it every tick during a tween, so the completed state is cached to
 * avoid rewriting the title on every frame.
 */
using System;
using Sydenor.Backend.ProgressReport;
using Sydenor.Backend.ProgressReport.Model;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.ProgressReport.Animated
{
    public class ProgressReportAnimatedWeeklyQuestItem : UitkTemplateScript
    {
        private const string CompletedClass = "progress-report-animated__quest--completed";

        private readonly Label titleLabel;
        private readonly ProgressReportAnimatedBar progressBar;
        private readonly Label currentLabel;
        private readonly Label targetLabel;
        private readonly VisualElement reward;
        private readonly Label rewardValueLabel;

        private ProgressReportWeeklyQuestViewModel quest;
        private float previousValue;
        private bool completedBefore;
        private string currentUnit;
        /// <summary>
        /// Null forces the first SetCompleted call to apply its state, whichever value it receives.
        /// </summary>
        private bool? shownCompleted;

        public bool HasProgressInRide { get; private set; }

        /// <summary>
        /// True only for quests that were completed and also advanced during this ride, which marks
        /// them as newly finished.
        /// </summary>
        public bool CompletedInRide => HasProgressInRide && quest.IsCompleted;

        public VisualElement BarFill => progressBar.Fill;
        public int FillMs => progressBar.FillMs;

        public ProgressReportAnimatedWeeklyQuestItem(VisualElement root) : base(root)
        {
            titleLabel = root.AssertQ<Label>("Title");
            progressBar = new ProgressReportAnimatedBar(root.AssertQ("ProgressBar"));
            currentLabel = root.AssertQ<Label>("Current");
            targetLabel = root.AssertQ<Label>("Target");
            reward = root.AssertQ("Reward");
            rewardValueLabel = reward.AssertQ<Label>("Value");
        }

        public void Set(ProgressReportWeeklyQuestViewModel quest)
        {
            this.quest = quest;
            HasProgressInRide = ProgressReportAnimatedPlanner.HasProgressInRide(quest);
            // Progress 8 with 3 gained gives 5. A null gain gives the current progress. A gain
            // larger than the progress is clamped to 0.
            previousValue = Math.Max(0f, quest.ValueProgress - (quest.ValueGained ?? 0f));
            // Completed with no progress this ride means the quest was already finished before it,
            // so the row shows as completed from the start.
            completedBefore = quest.IsCompleted && !HasProgressInRide;

            var (targetValue, targetUnit) = GetFormattedValueParts(quest.TargetValue);
            // Examples: "/ 10 km" with a unit, or "/ 10" without one.
            targetLabel.text = string.IsNullOrEmpty(targetUnit) ? $"/ {targetValue}" : $"/ {targetValue} {targetUnit}";
            // Remembered so the current-value label can leave out the unit when it matches the
            // target's unit.
            currentUnit = targetUnit;

            reward.SetDisplay(quest.CoinsForCompletion > 0);
            // The text is written even when the reward is hidden because it gives no coins.
            rewardValueLabel.text = $"+{quest.CoinsForCompletion:N0}";

            // The bar animates between the pre-ride and current fractions of the target.
            progressBar.Set(GetProgress(previousValue), GetProgress(quest.ValueProgress));
            shownCompleted = null;
            SetGainShown(0f);
        }

        public void SetGainShown(float t)
        {
            progressBar.SetGainShown(t);

            var value = Mathf.Lerp(previousValue, quest.ValueProgress, t);
            var (currentValue, currentUnit) = GetFormattedValueParts(value, floor: true);
            // The value is floored so the display never shows more than has been reached. The unit
            // is appended only when it differs from the target's unit.
            currentLabel.text = currentUnit == this.currentUnit ? currentValue : $"{currentValue} {currentUnit}";

            // Shows as completed if the quest was completed before the ride, or if it is completed
            // and the tween has reached t = 1.
            SetCompleted(completedBefore || (quest.IsCompleted && t >= 1f));
        }

        private void SetCompleted(bool completed)
        {
            if (shownCompleted == completed)
            {
                return;
            }

            shownCompleted = completed;
            Root.EnableInClassList(CompletedClass, completed);
            // The <s> rich-text tag strikes through the title.
            titleLabel.text = completed ? $"<s>{quest.Title}</s>" : quest.Title;
        }

        private float GetProgress(float value)
        {
            // A target of zero or less gives 0 and avoids the division. Otherwise, a value of 5
            // against a target of 10 gives 0.5, and 12 against 10 is clamped to 1.
            if (quest.TargetValue <= 0f)
            {
                return 0f;
            }

            return Mathf.Clamp01(value / quest.TargetValue);
        }

        private (string value, string unit) GetFormattedValueParts(float value, bool floor = false)
        {
            return ProgressReportWeeklyQuestItem.GetFormattedValueParts(quest.GoalType, value, UnitSystem, floor);
        }
    }
}
