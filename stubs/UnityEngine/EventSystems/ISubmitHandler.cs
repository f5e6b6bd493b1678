// Stand-in for UnityEngine.EventSystems.ISubmitHandler (the engine's UI module): receives the submit action on the selected object.
namespace UnityEngine.EventSystems
{
    public interface ISubmitHandler : IEventSystemHandler
    {
        void OnSubmit(BaseEventData eventData);
    }
}
