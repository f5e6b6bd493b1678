using System;
using SoldeTia.Bff.Model.Basic;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Model.Content.Response.TrainingPlan;

[Serializable]
public class TrainingPlanTileViewModelContractData : IContentViewModelContractData
{
  /// <summary>
  /// Tile uses the plan identifier, name and description.
  /// </summary>
  public int Id { get; set; }
  public string Name { get; set; }
  public string Description { get; set; }

  /// <summary>
  /// Additional information about the training plan tile, for example if training plan was not yet activated, it contains informaation about the training plan duration.
  /// </summary>
  public TileContextContractData Context { get; set; }

  /// <summary>
  /// Background image is required because of multi-aspect ratio mode.
  /// </summary>
  public string BackgroundImageUrl { get; set; }
  
  /// <summary>
  /// Show estimated time of training units
  /// </summary>
  public TimeSpan TotalTrainingUnitsDuration { get; set; }

  /// <summary>
  /// How many coins can user obtain
  /// </summary>
  public int CoinsForCompletion { get; set; }
  
  /// <summary>
  /// Show estimated time to complete the whole plan end to end
  /// </summary>
  public TimeSpan ExpectedPlanDuration { get; set; }
  
  /// <summary>
  /// Show average training workload
  /// </summary>
  public TimeSpan AverageWorkloadPerWeek { get; set; }
  
  /// <summary>
  /// Count of training units
  /// </summary>
  public int TrainingUnitsCount { get; set; }
  
  /// <summary>
  /// Tags to be shown in the header
  /// </summary>
  public TrainingPlanTagContractData[] Tags { get; set; }
  
  /// <summary>
  /// Local user's state. Comes from app's Firestore and is synced with remote db with backend trigger.
  /// </summary>
  public TrainingPlanState State { get; set; }
  /// <summary>
  /// Progress of the user through the plan.
  /// </summary>
  public ProgressContractData Progress { get; set; }
  /// <summary>
  /// Click action when user presses the tile
  /// </summary>
  public RemoteAppActionContractData OnClickAction { get; set; }
}
