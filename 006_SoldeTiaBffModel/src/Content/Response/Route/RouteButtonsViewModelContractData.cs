using System;
using System.Collections.Generic;
using SoldeTia.Bff.Model.Content.Response.Challenge;
using SoldeTia.Bff.Model.Content.Response.LongTermChallenge;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Model.Content.Response.Route;

[Serializable]
public class RouteButtonsViewModelContractData : IContentViewModelContractData
{
  /// <summary>
  /// Id of the route
  /// </summary>
  public int Id { get; set; }

  /// <summary>
  /// Indicates whether user marked route as favourite
  /// </summary>
  public bool IsFavourite { get; set; }

  /// <summary>
  /// Moves the workout into RiderLater collection if true
  /// </summary>
  public bool FromRideLater { get; set; }

  /// <summary>
  /// Whether user can watch the route
  /// </summary>
  public bool CanWatch { get; set; }

  /// <summary>
  /// Indicates whether the route is AR compatible
  /// </summary>
  public bool IsArRoute { get; set; }

  /// <summary>
  /// Personal Record on the route if there is time
  /// </summary>
  public TimeSpan PersonalRecord { get; set; }

  /// <summary>
  /// Indicates if the route is 3D
  /// </summary>
  public bool IsVideoRoute { get; set; }

  /// <summary>
  /// Creator of the route
  /// </summary>
  public CreatedByContractData CreatedBy { get; set; }

  /// <summary>
  /// Indicates if the route is our official video route
  /// </summary>
  public bool IsOfficialContent { get; set; }

  /// <summary>
  /// Generation v2 is "1" in this collection, v3 is "2" and v4 is "3"
  /// </summary>
  public HashSet<int> AvailableVideoGenerations { get; set; }

  /// <summary>
  /// LongTerm Challenge of the route.
  /// </summary>
  public LongTermChallengeTileViewModelContractData LongTermChallenge { get; set; }

  /// <summary>
  /// Monthly Challenge of the route.
  /// </summary>
  public ChallengeTileViewModelContractData MonthlyChallenge { get; set; }

  /// <summary>
  /// Inactive Challenge with the route. This can show what challenge would there be if app was active on the route specifically for showing progress.
  /// </summary>
  public ChallengeTileViewModelContractData InactiveChallenge { get; set; }
}
