// Stand-in for BelsadexForUnity.BelsadexGlobeAnchor (the 3D-map renderer): pins its object to a place
// on the globe; setting the place or the rotation moves the object through the georeference above it.
using Unity.Mathematics;
using UnityEngine;

namespace BelsadexForUnity
{
    public class BelsadexGlobeAnchor : MonoBehaviour
    {
        private double3 longitudeLatitudeHeightField;
        private Quaternion rotationEastUpNorthField = Quaternion.identity;

        public double3 longitudeLatitudeHeight
        {
            get => longitudeLatitudeHeightField;
            set
            {
                longitudeLatitudeHeightField = value;
                var georeference = GetComponentInParent<BelsadexGeoreference>();
                if (georeference == null)
                    return;
                var unity = georeference.TransformEarthCenteredEarthFixedPositionToUnity(
                    BelsadexWgs84Ellipsoid.LongitudeLatitudeHeightToEarthCenteredEarthFixed(value));
                transform.position = new Vector3((float)unity.x, (float)unity.y, (float)unity.z);
            }
        }

        // The rotation against east, up and north at the anchor, the georeference's Unity axes.
        public Quaternion rotationEastUpNorth
        {
            get => rotationEastUpNorthField;
            set
            {
                rotationEastUpNorthField = value;
                transform.rotation = value;
            }
        }
    }
}
