using System;
using System.Collections.Generic;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Model.Content.Response.Workout;

[Serializable]
public class WorkoutChartViewModelContractData : IContentViewModelContractData
{
  /// <summary>
  /// Workout ID
  /// </summary>
  public int Id { get; set; }

  /// <summary>
  /// Summed up duration of segments
  /// </summary>
  public double Duration { get; set; }

  /// <summary>
  /// At the moment we are using segment data instead of timeseries, because timeseries can be large amount of data.
  /// In the future we will use timeseries for both chart and performance measurement in order to support breaks etc
  /// </summary>
  public IReadOnlyList<WorkoutSegment> Segments { get; set; }

  /// <summary>
  /// Should the FTP test promo be shown
  /// </summary>
  public bool IsFtpTest { get; set; }

  /// <summary>
  /// Chart scale uses UserFtp or FtpOverride, and UserWeight, alongside the segments.
  /// </summary>
  public WorkoutType WorkoutType { get; set; }
  /// <summary>
  /// Workout's route ID
  /// </summary>
  public int RouteId { get; set; }
  public bool RouteCanBeChanged { get; set; }
  public int UserFtp { get; set; }
  public double UserWeight { get; set; }
  /// <summary>
  /// Nullable override applied instead of UserFtp when present.
  /// </summary>
  public int? FtpOverride { get; set; }
}
