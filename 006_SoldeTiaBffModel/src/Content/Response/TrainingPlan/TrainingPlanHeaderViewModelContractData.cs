using System;
using System.Collections.Generic;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Model.Content.Response.TrainingPlan;

[Serializable]
public class TrainingPlanHeaderViewModelContractData : IContentViewModelContractData
{
  /// <summary>
  /// Header shows name, description and the user's plan state.
  /// </summary>
  public string Name { get; set; }
  public string Description { get; set; }
  /// <summary>
  /// Local user state based on last training workout session
  /// </summary>
  public TrainingPlanState State { get; set; }
  
  /// <summary>
  /// Count of training units
  /// </summary>
  public int TrainingUnitsCount { get; set; }
  
  /// <summary>
  /// Tags to be shown in the header
  /// </summary>
  public IReadOnlyList<TrainingPlanTagContractData> Tags { get; set; }
  /// <summary>
  /// Last training session of the user in this plan.
  /// </summary>
  public TrainingPlanSessionContractData LastUserSession { get; set; }

  /// <summary>
  /// Show average training workload
  /// </summary>
  public TimeSpan AverageWorkloadPerWeek { get; set; }

  /// <summary>
  /// Show estimated time to complete the whole plan end to end
  /// </summary>
  public TimeSpan ExpectedPlanDuration { get; set; }

  /// <summary>
  /// How many coins can user obtain
  /// </summary>
  public int CoinsForCompletion { get; set; }
}
