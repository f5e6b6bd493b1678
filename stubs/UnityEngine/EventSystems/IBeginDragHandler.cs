// Stand-in for UnityEngine.EventSystems.IBeginDragHandler (the engine's UI module): receives the start of a drag.
namespace UnityEngine.EventSystems
{
    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }
}
