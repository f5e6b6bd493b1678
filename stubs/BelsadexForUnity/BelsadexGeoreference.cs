// Stand-in for BelsadexForUnity.BelsadexGeoreference (the 3D-map renderer): places the globe in
// Unity space, with its origin (longitude, latitude, height) at Unity's zero and the axes east (x),
// up (y) and north (z) there.
using System;
using Unity.Mathematics;
using UnityEngine;

namespace BelsadexForUnity
{
    public class BelsadexGeoreference : MonoBehaviour
    {
        private double3 originEarthCenteredEarthFixed = BelsadexWgs84Ellipsoid.LongitudeLatitudeHeightToEarthCenteredEarthFixed(new double3(0, 0, 0));
        private double3 east = new double3(0, 1, 0);
        private double3 north = new double3(0, 0, 1);
        private double3 up = new double3(1, 0, 0);

        public void SetOriginLongitudeLatitudeHeight(double longitude, double latitude, double height)
        {
            originEarthCenteredEarthFixed = BelsadexWgs84Ellipsoid.LongitudeLatitudeHeightToEarthCenteredEarthFixed(new double3(longitude, latitude, height));
            var lon = longitude * Math.PI / 180.0;
            var lat = latitude * Math.PI / 180.0;
            east = new double3(-Math.Sin(lon), Math.Cos(lon), 0);
            north = new double3(-Math.Sin(lat) * Math.Cos(lon), -Math.Sin(lat) * Math.Sin(lon), Math.Cos(lat));
            up = new double3(Math.Cos(lat) * Math.Cos(lon), Math.Cos(lat) * Math.Sin(lon), Math.Sin(lat));
        }

        public double3 TransformEarthCenteredEarthFixedPositionToUnity(double3 earthCenteredEarthFixed)
        {
            var d = new double3(
                earthCenteredEarthFixed.x - originEarthCenteredEarthFixed.x,
                earthCenteredEarthFixed.y - originEarthCenteredEarthFixed.y,
                earthCenteredEarthFixed.z - originEarthCenteredEarthFixed.z);
            return new double3(Dot(d, east), Dot(d, up), Dot(d, north));
        }

        public double3 TransformUnityPositionToEarthCenteredEarthFixed(double3 unityPosition)
        {
            return new double3(
                originEarthCenteredEarthFixed.x + unityPosition.x * east.x + unityPosition.y * up.x + unityPosition.z * north.x,
                originEarthCenteredEarthFixed.y + unityPosition.x * east.y + unityPosition.y * up.y + unityPosition.z * north.y,
                originEarthCenteredEarthFixed.z + unityPosition.x * east.z + unityPosition.y * up.z + unityPosition.z * north.z);
        }

        private static double Dot(double3 a, double3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    }
}
