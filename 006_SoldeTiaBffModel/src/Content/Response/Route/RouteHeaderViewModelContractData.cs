using System;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Model.Content.Response.Route;

[Serializable]
public class RouteHeaderViewModelContractData : IContentViewModelContractData
{
  /// <summary>
  /// Id of the route
  /// </summary>
  public int RouteId { get; set; }

  /// <summary>
  /// Name of the route
  /// </summary>
  public string Name { get; set; }

  /// <summary>
  /// Route's description
  /// </summary>
  public string Description { get; set; }

  /// <summary>
  /// ISO 3166-1 alpha-3 country code derived from the area center
  /// </summary>
  public string CountryCodeIso { get; set; }

  /// <summary>
  /// Rating is avarage which is represented and calculated based on user choices. e.g.- stars 5.0.
  /// </summary>
  public double Rating { get; set; }

  /// <summary>
  /// Amount of ratings
  /// </summary>
  public int RatingsCount { get; set; }

  /// <summary>
  /// Total Distance in meters
  /// </summary>
  public double DistanceMeters { get; set; }

  /// <summary>
  /// Ascended meters
  /// </summary>
  public double AscendedMeters { get; set; }

  /// <summary>
  /// How many coins can user obtain
  /// </summary>
  public int CoinsForCompletion { get; set; }

  /// <summary>
  /// Partner who provided the content
  /// </summary>
  public PartnerContractData Partner { get; set; }

  /// <summary>
  /// Creator of the route
  /// </summary>
  public CreatedByContractData CreatedBy { get; set; }

  /// <summary>
  /// Indicates if the route is our official video route
  /// </summary>
  public bool IsOfficialContent { get; set; }

  /// <summary>
  /// Indicates if the route is enhanced - not adding any additional value during app usage but used by backend
  /// </summary>
  public bool IsEnhanced { get; set; }

  /// <summary>
  /// Indicates the route's accessibility. Access can be denied if passphrase is specified e.g.
  /// If the source is Komoot, it's possible that we cannot show the route. 
  /// </summary>
  public RouteAccessibility Accessibility { get; set; }

  /// <summary>
  /// Indicates if the route is 3D
  /// </summary>
  public bool IsVideoRoute { get; set; }

  /// <summary>
  /// Indicates if the route has an interactive version
  /// </summary>
  public bool IsArRoute { get; set; }

  /// <summary>
  /// PersonalRecord of the route
  /// </summary>
  public int PersonalRecordSeconds { get; set; }

  /// <summary>
  /// Estimated time it would take to go through the route
  /// </summary>
  public int EstimatedTimeSeconds { get; set; }
}
