// Stand-in for UnityEngine.EventSystems.IPointerClickHandler (the engine's UI module): receives a click (press and release on the same object).
namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
