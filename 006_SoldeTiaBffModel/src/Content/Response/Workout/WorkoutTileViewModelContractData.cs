using System;
using System.Collections.Generic;
using SoldeTia.Bff.Model.Basic;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Model.Content.Response.Workout;

[Serializable]
public class WorkoutTileViewModelContractData : IContentViewModelContractData
{
  /// <summary>
  /// ID of the workout
  /// </summary>
  public int Id { get; set; }

  /// <summary>
  /// Resolved name based on sort direction
  /// </summary>
  public string Name { get; set; }

  /// <summary>
  /// Segments let the tile draw a small chart of the workout.
  /// </summary>
  public IReadOnlyList<WorkoutSegment> Segments { get; set; }

  public int Tss { get; set; }
  /// <summary>
  /// Nullable, so a workout may have no RTL.
  /// </summary>
  public int? Rtl { get; set; }
  /// <summary>
  /// Duration in hours as a float, matching the workout header.
  /// </summary>
  public float Duration { get; set; }  
  public int CoinsForCompletion { get; set; }

  /// <summary>
  /// Workout's tags
  /// </summary>
  public IReadOnlyList<TagsContractData> Tags { get; set; }

  /// <summary>
  /// Partner of the workout, shown on the tile.
  /// </summary>
  public PartnerContractData Partner { get; set; }

  /// <summary>
  /// Null if workout wasn't ever done
  /// </summary>
  public bool? TaskCompleted { get; set; }

  /// <summary>
  /// Promo to complete FTP test first is missing
  /// </summary>
  public bool ShowFtpTestPromo { get; set; }

  /// <summary>
  /// ID of the route that the ride will be playing
  /// </summary>
  public int RouteId { get; set; }
  /// <summary>
  /// Context adds tags and a subtitle, such as "???" for unresolved TSS.
  /// </summary>
  public TileContextContractData Context { get; set; }

  /// <summary>
  /// Click action when user presses the tile
  /// </summary>
  public RemoteAppActionContractData OnClickAction { get; set; }
}
