/*
 * Builds the weekly quests list: the first child of the Quests container is used as the row
 * template and removed. Each Set clears the rows, then either hides the widget when there is no
 * model or no quests, or adds one row per quest in order and shows it.
 */
using Sydenor.Backend.ProgressReport.Model;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.ProgressReport;

public class ProgressReportWeeklyQuestsWidget : UitkTemplateScript
{

    private const string SpacedQuestClass = "progress-report-weekly-quests__quest--spaced";

    private readonly VisualElement quests;
    private readonly VisualTreeAsset questAsset;

    public ProgressReportWeeklyQuestsWidget(VisualElement root) : base(root)
    {
        quests = root.AssertQ("Quests");
        questAsset = quests[0].GetTemplate();

        quests.Clear();
        SetDisplay(false);
    }

    public void Set(ProgressReportWeeklyQuestsViewModel weeklyQuests)
    {
        // Clearing first means a hidden widget holds no rows from an earlier report.
        quests.Clear();

        if (weeklyQuests?.HasQuests != true)
        {
            SetDisplay(false);
            return;
        }

        SetDisplay(true);

        for (var i = 0; i < weeklyQuests.Quests.Count; i++)
        {
            var item = new ProgressReportWeeklyQuestItem(questAsset.CloneTree());
            // Every row after the first gets the spaced class.
            item.Root.EnableInClassList(SpacedQuestClass, i > 0);
            item.Set(weeklyQuests.Quests[i]);
            quests.Add(item.Root);
        }
    }
}
