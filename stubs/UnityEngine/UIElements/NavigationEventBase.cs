// Stand-in for UnityEngine.UIElements.NavigationEventBase (the engine's UI Toolkit): a navigation event (move, submit, cancel), sent to the focused element.
namespace UnityEngine.UIElements
{
    public abstract class NavigationEventBase<T> : EventBase<T>, IInputEvent where T : NavigationEventBase<T>, new()
    {
        public NavigationDeviceType deviceType { get; protected set; }

        protected override void Init()
        {
            base.Init();
            bubbles = true;
            tricklesDown = true;
            deviceType = NavigationDeviceType.Unknown;
        }
    }
}
