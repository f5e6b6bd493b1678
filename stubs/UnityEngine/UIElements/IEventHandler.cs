// Stand-in for UnityEngine.UIElements.IEventHandler (the engine's UI Toolkit): what an event can be sent to.
namespace UnityEngine.UIElements
{
    public interface IEventHandler
    {
        void SendEvent(EventBase e);

        void HandleEvent(EventBase evt);

        bool HasTrickleDownHandlers();

        bool HasBubbleUpHandlers();
    }
}
