// Stand-in for UnityEngine.EventSystems.IPointerUpHandler (the engine's UI module): receives a release.
namespace UnityEngine.EventSystems
{
    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}
