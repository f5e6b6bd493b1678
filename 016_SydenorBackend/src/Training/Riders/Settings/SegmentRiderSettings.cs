/*
 * Adds segment data to the artificial rider settings: the route segment and effort, a real rider
 * reference with a distance gap to it, spawn distance, gender, ftp and profile image link.
 */
using PeldaRia.GeoMaths;
using Sydenor.Backend.User;
using Sydenor.Backend.Route.RouteSegments.Model;

namespace Sydenor.Backend.Training.Riders.Settings
{
  public class SegmentRiderSettings : ArtificialRiderSettings
  {
    public RouteSegment Segment { get; set; }
    public RouteSegmentEffort Effort { get; set; }
    public IRouteRider RealRider { get; set; }  
    public double RealRiderDistanceGap { get; set; }
    public double SpawnDistance { get; set; }
    public UserGender Gender { get; set; }
    public double Ftp { get; set; }
    public string ProfileImageUrl { get; set; }
  }
}
