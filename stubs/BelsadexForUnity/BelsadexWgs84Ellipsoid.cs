// Stand-in for BelsadexForUnity.BelsadexWgs84Ellipsoid (the 3D-map renderer): conversions between
// longitude/latitude/height (degrees, metres) and earth-centred earth-fixed positions on the WGS84
// ellipsoid.
using System;
using Unity.Mathematics;

namespace BelsadexForUnity
{
    public static class BelsadexWgs84Ellipsoid
    {
        private const double SemiMajorAxis = 6378137.0;
        private const double Flattening = 1.0 / 298.257223563;
        private const double EccentricitySquared = Flattening * (2.0 - Flattening);
        private const double DegreesToRadians = Math.PI / 180.0;

        public static double3 LongitudeLatitudeHeightToEarthCenteredEarthFixed(double3 longitudeLatitudeHeight)
        {
            var lon = longitudeLatitudeHeight.x * DegreesToRadians;
            var lat = longitudeLatitudeHeight.y * DegreesToRadians;
            var height = longitudeLatitudeHeight.z;
            var sinLat = Math.Sin(lat);
            var cosLat = Math.Cos(lat);
            var n = SemiMajorAxis / Math.Sqrt(1.0 - EccentricitySquared * sinLat * sinLat);
            return new double3(
                (n + height) * cosLat * Math.Cos(lon),
                (n + height) * cosLat * Math.Sin(lon),
                (n * (1.0 - EccentricitySquared) + height) * sinLat);
        }

        // Latitude by fixed-point iteration, which settles to well under a millimetre in a few steps.
        public static double3 EarthCenteredEarthFixedToLongitudeLatitudeHeight(double3 earthCenteredEarthFixed)
        {
            var x = earthCenteredEarthFixed.x;
            var y = earthCenteredEarthFixed.y;
            var z = earthCenteredEarthFixed.z;
            var p = Math.Sqrt(x * x + y * y);
            var lon = Math.Atan2(y, x);
            var lat = Math.Atan2(z, p * (1.0 - EccentricitySquared));
            double n = SemiMajorAxis;
            double height = 0.0;
            for (var i = 0; i < 10; i++)
            {
                var sinLat = Math.Sin(lat);
                n = SemiMajorAxis / Math.Sqrt(1.0 - EccentricitySquared * sinLat * sinLat);
                height = Math.Abs(Math.Cos(lat)) > 1e-12 ? p / Math.Cos(lat) - n : Math.Abs(z) - n * (1.0 - EccentricitySquared);
                lat = Math.Atan2(z, p * (1.0 - EccentricitySquared * n / (n + height)));
            }
            return new double3(lon / DegreesToRadians, lat / DegreesToRadians, height);
        }
    }
}
