// Stand-in for BelsadexForUnity.BelsadexSubScene (the 3D-map renderer): a part of the scene tied to
// a place on the globe, active within a radius of it; it keeps both.
using Unity.Mathematics;
using UnityEngine;

namespace BelsadexForUnity
{
    public class BelsadexSubScene : MonoBehaviour
    {
        public double activationRadius { get; set; } = 1000;

        public double3 longitudeLatitudeHeight { get; private set; }

        public void SetOriginLongitudeLatitudeHeight(double longitude, double latitude, double height)
        {
            longitudeLatitudeHeight = new double3(longitude, latitude, height);
        }
    }
}
