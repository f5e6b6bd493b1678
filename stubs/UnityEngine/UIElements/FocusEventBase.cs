// Stand-in for UnityEngine.UIElements.FocusEventBase (the engine's UI Toolkit): a focus change: the element that lost or gained focus.
namespace UnityEngine.UIElements
{
    public abstract class FocusEventBase<T> : EventBase<T> where T : FocusEventBase<T>, new()
    {
        public Focusable relatedTarget { get; private set; }
        public FocusChangeDirection direction { get; private set; }
        protected FocusController focusController { get; private set; }

        protected override void Init()
        {
            base.Init();
            tricklesDown = true;
            relatedTarget = null;
            direction = FocusChangeDirection.unspecified;
            focusController = null;
        }

        public static T GetPooled(IEventHandler target, Focusable relatedTarget, FocusChangeDirection direction, FocusController focusController)
        {
            var e = GetPooled();
            e.target = target;
            e.relatedTarget = relatedTarget;
            e.direction = direction;
            e.focusController = focusController;
            return e;
        }
    }
}
