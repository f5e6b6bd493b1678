// Stand-in for UnityEngine.UI.Mask (the engine's UI module): clips children to its graphic; kept,
// nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Mask : UIBehaviour
    {
        public bool showMaskGraphic { get; set; } = true;

        public Graphic graphic => GetComponent<Graphic>();

        public RectTransform rectTransform => transform as RectTransform;
    }
}
