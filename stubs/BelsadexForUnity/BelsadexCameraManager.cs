// Stand-in for BelsadexForUnity.BelsadexCameraManager (the 3D-map renderer): the cameras that tiles
// would be loaded for; it keeps the list.
using System.Collections.Generic;
using UnityEngine;

namespace BelsadexForUnity
{
    public class BelsadexCameraManager : MonoBehaviour
    {
        public bool useMainCamera { get; set; } = true;

        public List<Camera> additionalCameras { get; set; } = new List<Camera>();
    }
}
