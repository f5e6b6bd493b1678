// Stand-in for UnityEngine.EventSystems.IPointerExitHandler (the engine's UI module): receives the pointer leaving the object.
namespace UnityEngine.EventSystems
{
    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}
