/*
 * Shows a workout's execution score as a whole percentage, with a description tier and matching
 * style classes.
 */
using Sydenor.Backend.Activity.Summary.Model;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;
using Res = Sydenor.Backend.Translation.I18n;
using UitkUtils = Sydenor.UI.UIToolkit.Common.Elements.Utils;

namespace Sydenor.UI.UIToolkit.ActivitySummary
{
    public class WorkoutExecutionSummary : UitkTemplateScript
    {
        private const string GreatExecutionScoreUssClass = "great-score";
        private const string PerfectExecutionScoreUssClass = "perfect-score";
        
        private readonly Label value;
        private readonly Label description;

        public WorkoutExecutionSummary(VisualElement root) : base(root)
        {
            value = root.AssertQ<Label>("Value");
            description = root.AssertQ<Label>("Description");
        }

        /// <summary>
        /// The value is rounded to a whole number, e.g. 87.6 gives "88%". Perfect is checked before
        /// great, so when both flags are true the perfect text wins, yet both style classes are
        /// turned on.
        /// </summary>
        public void Set(ActivitySummaryWorkoutExecutionViewModel model)
        {
            // Set the execution as percentage
            value.text = $"{model.Value:0}%";
            
            // Handle description
            if (model.IsPerfectExecution)
            {
                description.text = Res.Get("WorkoutExecutionSummaryPerfectDescription");
            }
            else if (model.IsGreatExecution)
            {
                description.text = Res.Get("WorkoutExecutionSummaryGreatDescription");
            }
            else
            {
                description.text = Res.Get("WorkoutExecutionSummaryBasicDescription");
            }

            // Handle colors
            this.Root.EnableInClassList(GreatExecutionScoreUssClass, model.IsGreatExecution);
            // Each class follows its flag, so a later call with a lower score removes classes left
            // by an earlier one.
            this.Root.EnableInClassList(PerfectExecutionScoreUssClass, model.IsPerfectExecution);
        }
    }
}
