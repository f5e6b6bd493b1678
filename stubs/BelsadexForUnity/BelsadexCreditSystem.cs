// Stand-in for BelsadexForUnity.BelsadexCreditSystem (the 3D-map renderer): shows the data
// providers' credits; the renderer would create a default one, the stand-in none.
using UnityEngine;

namespace BelsadexForUnity
{
    public class BelsadexCreditSystem : MonoBehaviour
    {
        public static BelsadexCreditSystem GetDefaultCreditSystem() => null;
    }
}
