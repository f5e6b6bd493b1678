// Stand-in for UnityEngine.UI.GraphicRaycaster (the engine's UI module): marks a canvas as taking
// pointer input; there is no pointer here, so it finds nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : UIBehaviour
    {
    }
}
