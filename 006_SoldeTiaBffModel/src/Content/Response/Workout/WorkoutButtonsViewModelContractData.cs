/*
 * Carries the state behind a workout's button row: identity and type, favourite flag, the assigned
 * route and whether it can be changed, video generations, the user's FTP with an optional
 * override, and an inactive challenge.
 */
using System;
using System.Collections.Generic;
using SoldeTia.Bff.Model.Content.Response.Challenge;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Model.Content.Response.Workout;

[Serializable]
public class WorkoutButtonsViewModelContractData : IContentViewModelContractData
{
  public int Id { get; set; }
  public WorkoutType WorkoutType { get; set; }
  public bool IsFavourite { get; set; }
  public int RouteId { get; set; }
  public string RouteName { get; set; }
  public bool RouteCanBeChanged { get; set; }
  public HashSet<int> AvailableVideoGenerations { get; set; }
  public int UserFtp { get; set; }
  public int? FtpOverride { get; set; }
  public bool FromInactiveTrainingPlan { get; set; }
  public ChallengeTileViewModelContractData InactiveChallenge { get; set; }
}
