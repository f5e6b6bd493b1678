// Stand-in for UnityEngine.EventSystems.IScrollHandler (the engine's UI module): receives a scroll-wheel move.
namespace UnityEngine.EventSystems
{
    public interface IScrollHandler : IEventSystemHandler
    {
        void OnScroll(PointerEventData eventData);
    }
}
