// Stand-in for UnityEngine.EventSystems.IInitializePotentialDragHandler (the engine's UI module): receives a press that may become a drag.
namespace UnityEngine.EventSystems
{
    public interface IInitializePotentialDragHandler : IEventSystemHandler
    {
        void OnInitializePotentialDrag(PointerEventData eventData);
    }
}
