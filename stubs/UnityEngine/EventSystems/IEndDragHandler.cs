// Stand-in for UnityEngine.EventSystems.IEndDragHandler (the engine's UI module): receives the end of a drag.
namespace UnityEngine.EventSystems
{
    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
