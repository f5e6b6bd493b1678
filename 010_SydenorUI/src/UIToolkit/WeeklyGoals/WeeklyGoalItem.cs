using System;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Response;
using Caliburn.Micro;
using Sydenor.Backend.Goal.Model;
using Sydenor.Backend.Http.DeepLink;
using Sydenor.Backend.Utils;
using Sydenor.Backend.WeeklyGoal.Model;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.WeeklyGoals
{
  public class WeeklyGoalItem : UitkTemplateScript
  {
    public WeeklyGoalItem(VisualElement root, WeeklyGoalData data, Func<WeeklyGoalData, Task> collectCallback) : base(root)
    {
      VisualElement background = root.AssertQ("Background");
      Label title = root.AssertQ<Label>("Title");
      Label desc = root.AssertQ<Label>("Text");
      Label reward = root.AssertQ("Reward").AssertQ<Label>("Value");
      Button collect = root.AssertQ("Action").AssertQ<Button>("Collect");
      Button cta = root.AssertQ("Action").AssertQ<Button>("Cta");
      Label collected = root.AssertQ("Action").AssertQ<Label>("Collected");
      // An unset completion time stays DateTime.MinValue, so any later value counts as completed;
      // completed wins over claimable below.
      bool is_completed = data.CompletedAt > DateTime.MinValue;
      bool is_done = is_completed || data.IsClaimable;
      
      title.text = is_done ? $"<s>{data.Title}</s>" : data.Title;
      desc.SetTextOrHide(data.Description);
      
      SetProgress(data);

      reward.text = $"+{data.CoinsForCompletion}";
      
      background.EnableInClassList("done", is_done);
      if (is_completed)
      {
        collect.SetDisplay(false);
        cta.SetDisplay(false);
        collected.SetDisplay(true);
      }
      else if (data.IsClaimable)
      {
        collected.SetDisplay(false);
        cta.SetDisplay(false);
        // The id-based key gives each goal its own claim action.
        collect.SetDisplay(true).AsyncClicked(async () => await collectCallback?.Invoke(data),$"{data.Id}/claim");
      }
      else
      {
        collected.SetDisplay(false);
        collect.SetDisplay(false);
        cta.text = data.GetCtaButtonText().ToUpper(); 
        // The button is hidden without a link; the handler still checks, since it is wired either
        // way.
        cta.SetDisplay(!string.IsNullOrEmpty(data.DeepLinkUrl)).Clicked(()=>CtaClicked(data.DeepLinkUrl),$"{data.Id}/invoke");
      }
    }
    
    private void CtaClicked(string deepLinkUrl)
    {
      if (string.IsNullOrEmpty(deepLinkUrl))
      {
        return;
      }
      
      IoC.Get<DeepLinkProcessor>().ProcessDeepLink(new Uri(deepLinkUrl), false);
    }

    private void SetProgress(WeeklyGoalData data)
    {
      VisualElement floatP = Root.AssertQ("FloatProgress");
      VisualElement segmented = Root.AssertQ("SegmentedProgress");
      if (data.ProgressType == ProgressType.Segments)
      {
        floatP.SetDisplay(false);
        segmented.SetDisplay(true);
        int goal = data.TargetValue;
        // Fractional progress is rounded, so 2.5 of 5 lights three segments.
        int done = Mathf.RoundToInt(data.ValueProgress);
        var elements = segmented.AssertQ("ProgressElements");
        // Cleared first so rebuilding on the same root does not stack old segments.
        elements.Clear();
        for (int i = 0; i < goal; i++)
        {
          var p = new VisualElement();
          p.AddToClassList("progress-element");
          p.EnableInClassList("on", i < done);
          elements.Add(p);
        }
        segmented.AssertQ<Label>("Done").text = done.ToString();
        segmented.AssertQ<Label>("Goal").text = goal.ToString();
      }
      else
      {
        segmented.SetDisplay(false);
        floatP.SetDisplay(true);
        // Ratio in [0,1] only while progress stays under the target; a target of 0 divides by zero
        // (float gives Infinity or NaN, no exception).
        var progress = data.ValueProgress / data.TargetValue;
        floatP.AssertQ<ProgressBar>().value = progress;
        var goal = GetFormattedValueParts(data.GoalType ,data.TargetValue,false);
        // Progress is floored so the card never rounds up to show a goal as reached before it is.
        var done = GetFormattedValueParts(data.GoalType ,data.ValueProgress,true);
        // When both share a unit, the unit is shown once, after the goal: e.g. done {"3.2","km"}
        // and goal {"10","km"} give "3.2" / "10 km".
        floatP.AssertQ<Label>("Done").text = done[1]==goal[1]?done[0]:string.Join(" ", done);
        floatP.AssertQ<Label>("Goal").text = string.Join(" ", goal);
      }
    }

    private string[] GetFormattedValueParts(GoalType type, float value, bool floor=false)
    {
      switch (type)
      {
        case GoalType.Distance:
        {
          var (distance, unit) = Units.FormatDistanceParts(value, UnitSystem, floor:floor);
          return new[] { distance, unit };
        }
        case GoalType.Elevation:
        {
          var (climb, unit) = Units.FormatClimbParts(value, UnitSystem, floor);
          return new[] { climb, unit };
        }
        default:
          // Unknown goal types get one optional decimal and no unit, e.g. 3.25 shows as "3.2" or
          // "3.3" depending on rounding.
          return new []
          {
            $"{value:0.#}",
            string.Empty
          };
      }
    }
  }
}
