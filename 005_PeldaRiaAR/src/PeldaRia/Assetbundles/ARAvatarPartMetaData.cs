using UnityEngine;

namespace PeldaRia.Assetbundles
{
    /// <summary>
    /// Added to an avatar part when it is instantiated: the asset it came from, so it can be
    /// released, and for frames the frame type and gender that choose the animation controller.
    /// </summary>
    public class ARAvatarPartMetaData : MonoBehaviour
    {
        public string AssetId;
        public string FrameType;
        public string Gender;
    }
}
