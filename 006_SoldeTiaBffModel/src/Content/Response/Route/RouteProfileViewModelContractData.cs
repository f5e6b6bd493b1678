using System;
using System.Collections.Generic;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Model.Content.Response.Route;

[Serializable]
public class RouteProfileViewModelContractData : IContentViewModelContractData
{
  /// <summary>
  /// Route points determining the route geometry and shape.
  /// </summary>
  public IReadOnlyList<RouteGeometryPointContractData> Geometry { get; set; }

  /// <summary>
  /// GeometryJsonUrl points to GeoJson file that contains full geometry of the route.
  /// If this isn't null, the rest of additional profile data should still be around.
  /// </summary>
  public string GeometryJsonUrl { get; set; }

  /// <summary>
  /// Segments of the route.
  /// </summary>
  public IReadOnlyList<RouteSegmentInfoContractData> Segments { get; set; }

  /// <summary>
  /// Climbs detected on the route.
  /// </summary>
  public IReadOnlyList<RouteClimbContractData> Climbs { get; set; }

  /// <summary>
  /// Ascended meters
  /// </summary>
  public double AscendedMeters { get; set; }

  /// <summary>
  /// User Progress on the route in %.
  /// </summary>
  public float UserProgress { get; set; }

  /// <summary>
  /// Route's ID. It will keep being valid as variants could be added/removed from the route.
  /// </summary>
  public int RouteId { get; set; }
}
