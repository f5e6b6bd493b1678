/*
 * Holds a latitude and longitude pair as mutable doubles.
 */
namespace Sydenor.Backend.Common.Model
{
    public class GpsLocation
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
