// Stand-in for UnityEngine.UI.ContentSizeFitter (the engine's UI module): how a layout element
// sizes itself to its content; the stand-in keeps the setting and lays nothing out.
namespace UnityEngine.UI
{
    public class ContentSizeFitter : UnityEngine.EventSystems.UIBehaviour
    {
        public enum FitMode
        {
            Unconstrained,
            MinSize,
            PreferredSize
        }

        public FitMode horizontalFit { get; set; }

        public FitMode verticalFit { get; set; }
    }
}
