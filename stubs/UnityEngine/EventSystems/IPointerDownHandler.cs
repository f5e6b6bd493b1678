// Stand-in for UnityEngine.EventSystems.IPointerDownHandler (the engine's UI module): receives a press.
namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }
}
