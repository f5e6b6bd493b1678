// Stand-in for UnityEngine.UI.LayoutGroup (the engine's UI module): the base of the components that
// arrange a RectTransform's children; its settings are kept, the children are not moved.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();

        public TextAnchor childAlignment { get; set; } = TextAnchor.UpperLeft;
    }
}
