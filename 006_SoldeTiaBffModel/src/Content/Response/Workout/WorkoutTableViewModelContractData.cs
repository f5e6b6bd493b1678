using System;

namespace SoldeTia.Bff.Model.Content.Response.Workout;

[Serializable]
public class WorkoutTableViewModelContractData : IContentViewModelContractData
{
  /// <summary>
  /// Workout's Average Watts
  /// </summary>
  public double AverageWatts { get; set; }

  /// <summary>
  /// Workout's MinFtp to perform the workout
  /// </summary>
  public double MinFtp { get; set; }

  /// <summary>
  /// Workout's MaxFtp to perform the workout
  /// </summary>
  public double MaxFtp { get; set; }

  /// <summary>
  /// Workout's Intensity factor
  /// </summary>
  public double IntensityFactor { get; set; }

  /// <summary>
  /// Workout's estimated Tss
  /// </summary>
  public int Tss { get; set; }
}
