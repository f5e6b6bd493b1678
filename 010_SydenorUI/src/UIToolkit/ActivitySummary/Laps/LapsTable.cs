/*
 * Builds the laps table by cloning a row template, first for the summary line and then for each
 * lap, and appends the rows to the list element in that order. Passing null data hides the whole
 * table instead.
 */
using Sydenor.Backend.Activity.Summary.Model;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.ActivitySummary.Laps
{
    public class LapsTable : UitkTemplateScript
    {
        private readonly VisualTreeAsset lapRowTemplate;
        private readonly VisualElement lapsList;

        private readonly Button showMoreButton;
        
        public LapsTable(VisualElement root, VisualTreeAsset lapRowTemplate) : base(root)
        {
            this.lapRowTemplate = lapRowTemplate;
            
            lapsList = root.Q("LapsList");

            showMoreButton = Root.AssertQ<Button>("ShowMoreButton");
        }
        
        public void Set(ActivitySummaryLapsViewModel data, System.Action showMoreAction)
        {
            if (data == null)
            {
                SetDisplay(false);
                return;
            }
            
            var executionLabel = Root.AssertQ<Label>("ExecutionLabel");
            // The execution column header is shown only when the laps carry execution data.
            executionLabel.SetDisplay(data.HasWorkoutExecution);

            // Clearing first means a repeated Set replaces the rows rather than adding more after
            // the old ones.
            lapsList.Clear();
            lapsList.Add(CreateLapRow(data.Summary, isSummary: true).Root);
            foreach (var lap in data.Laps)
            {
                lapsList.Add(CreateLapRow(lap).Root);
            }

            showMoreButton.Clicked(showMoreAction, "laps/show-more");
        }
        
        private LapTableRow CreateLapRow(ActivitySummaryLapViewModel lap, bool isSummary = false)
        {
            var lapRow = (VisualElement)lapRowTemplate.CloneTree();
            // Zero shrink keeps each row at full height when the list runs out of room, and the
            // 2-unit top margin spaces the rows apart.
            lapRow.style.flexShrink = 0;
            lapRow.style.marginTop = 2;
            return new LapTableRow(lapRow, lap, isSummary);
        }
    }
}
