// Stand-in for UnityEngine.EventSystems.IDragHandler (the engine's UI module): receives each move of a drag.
namespace UnityEngine.EventSystems
{
    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}
