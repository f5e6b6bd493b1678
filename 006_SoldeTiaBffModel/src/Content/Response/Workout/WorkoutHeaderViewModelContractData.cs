using System;
using System.Collections.Generic;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Model.Content.Response.Workout;

[Serializable]
public class WorkoutHeaderViewModelContractData : IContentViewModelContractData
{
  /// <summary>
  /// The workout name
  /// </summary>
  public string Name { get; set; }

  /// <summary>
  /// The resolved description of the workout based on passed sort direction
  /// </summary>
  public string Description { get; set; }

  /// <summary>
  /// Duration is in hours
  /// </summary>
  public float Duration { get; set; }

  /// <summary>
  /// Workout's TSS (Training Stress Score)
  /// </summary>
  public int Tss { get; set; }

  /// <summary>
  /// Workout's RTL
  /// </summary>
  public int? Rtl { get; set; }

  /// <summary>
  /// How many coins can user obtain
  /// </summary>
  public int CoinsForCompletion { get; set; }

  /// <summary>
  /// Tags to be shown in the header
  /// </summary>
  public List<TagsContractData> Tags { get; set; }

  /// <summary>
  /// Creator of the workout
  /// </summary>
  public CreatedByContractData CreatedBy { get; set; }

  /// <summary>
  /// Partner of the workout
  /// </summary>
  public PartnerContractData Partner { get; set; }
}
