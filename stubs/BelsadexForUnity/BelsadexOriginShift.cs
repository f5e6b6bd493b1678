// Stand-in for BelsadexForUnity.BelsadexOriginShift (the 3D-map renderer): would move the
// georeference's origin along with its object to keep precision; the stand-in keeps the origin.
using UnityEngine;

namespace BelsadexForUnity
{
    public class BelsadexOriginShift : MonoBehaviour
    {
    }
}
