// Stand-in for UnityEngine.UIElements.EventCallback (the engine's UI Toolkit): the callback delegates that elements register for events.
namespace UnityEngine.UIElements
{
    public delegate void EventCallback<in TEventType>(TEventType evt);

    public delegate void EventCallback<in TEventType, in TCallbackArgs>(TEventType evt, TCallbackArgs userArgs);
}
