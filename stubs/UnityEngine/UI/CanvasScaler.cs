// Stand-in for UnityEngine.UI.CanvasScaler (the engine's UI module): the canvas's reference
// resolution for scaling; nothing is laid out by it.
namespace UnityEngine.UI
{
    public class CanvasScaler : UnityEngine.EventSystems.UIBehaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
    }
}
