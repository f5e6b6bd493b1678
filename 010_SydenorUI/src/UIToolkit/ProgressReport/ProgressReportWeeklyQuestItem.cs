/*
 * Fills one weekly quest row: a title struck through when the quest is completed, current and
 * target values with units, and a two-layer progress bar. The active bar shows overall progress
 * toward the target. The previous bar sits inside it, so its width is a share of the active bar
 * and marks the progress that existed before the latest gain.
 */
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.ProgressReport.Model;
using Sydenor.Backend.Utils;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils.Units;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.ProgressReport;

public class ProgressReportWeeklyQuestItem : UitkTemplateScript
{

    private const string CompletedClass = "progress-report-weekly-quests__quest--completed";

    private readonly Label titleLabel;
    private readonly VisualElement progressBarActive;
    private readonly VisualElement progressBarPrevious;
    private readonly Label currentLabel;
    private readonly Label targetLabel;

    public ProgressReportWeeklyQuestItem(VisualElement root) : base(root)
    {
        titleLabel = root.AssertQ<Label>("Title");
        var progressBar = root.AssertQ("ProgressBar");
        progressBarActive = progressBar.AssertQ("Active");
        progressBarPrevious = progressBarActive.AssertQ("Previous");
        currentLabel = root.AssertQ<Label>("Current");
        targetLabel = root.AssertQ<Label>("Target");
    }

    public void Set(ProgressReportWeeklyQuestViewModel quest)
    {
        Root.EnableInClassList(CompletedClass, quest.IsCompleted);

        // The <s> rich text tag draws the strikethrough.
        titleLabel.text = quest.IsCompleted ? $"<s>{quest.Title}</s>" : quest.Title;

        var (target, targetUnit) = GetFormattedValueParts(quest.GoalType, quest.TargetValue, UnitSystem);
        var (current, currentUnit) = GetFormattedValueParts(quest.GoalType, quest.ValueProgress, UnitSystem, true);

        // The current value shows its unit only when it differs from the target's unit; a target
        // without a unit is shown as a bare number after the slash.
        currentLabel.text = currentUnit == targetUnit ? current : $"{current} {currentUnit}";
        targetLabel.text = string.IsNullOrEmpty(targetUnit) ? $"/ {target}" : $"/ {target} {targetUnit}";

        // ValueGained is treated as 0 when missing, and the earlier value is not allowed below 0.
        var previousValue = Mathf.Max(0, quest.ValueProgress - (quest.ValueGained ?? 0));
        var progress = GetProgress(quest.ValueProgress, quest.TargetValue);
        var previousProgress = GetProgress(previousValue, quest.TargetValue);

        // Target 100, progress 60 and gain 20 give 0.6 and 0.4, so the previous bar fills 0.4 /
        // 0.6 of the active bar, about 67 percent; with no progress the share is set to 1 to avoid
        // dividing by zero.
        SetProgress(progress, progress > 0 ? previousProgress / progress : 1);
    }

    private void SetProgress(float progress, float previousShare)
    {
        progressBarActive.style.width = Length.Percent(progress * 100);
        progressBarPrevious.style.width = Length.Percent(previousShare * 100);
    }

    private static float GetProgress(float value, float target)
    {
        // A target of zero or less gives no progress, and overshooting is capped at a full bar.
        return target <= 0 ? 0 : Mathf.Clamp01(value / target);
    }

    /// <summary>
    /// Distance and elevation goals are formatted with units for the given unit system; any other
    /// goal type is floored to a whole number with no unit.
    /// </summary>
    public static (string Value, string Unit) GetFormattedValueParts(GoalType type, float value, UnitSystem unitSystem, bool floor = false)
    {
        return type switch
        {
            GoalType.Distance => Units.FormatDistanceParts(value, unitSystem, floor: floor),
            GoalType.Elevation => Units.FormatClimbParts(value, unitSystem, floor),

            _ => (Mathf.FloorToInt(value).ToString("N0"), string.Empty)
        };
    }
}
