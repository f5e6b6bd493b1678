// Stand-in for UnityEngine.UIElements.WheelEvent (the engine's UI Toolkit): the mouse wheel turned.
namespace UnityEngine.UIElements
{
    public sealed class WheelEvent : MouseEventBase<WheelEvent>
    {
        public Vector3 delta { get; private set; }

        protected override void Init()
        {
            base.Init();
            delta = Vector3.zero;
        }

        // The stand-in's entry for the start and tests: a wheel turn at a panel position.
        public static WheelEvent GetPooled(Vector3 delta, Vector2 panelPosition)
        {
            var e = GetPooled(panelPosition, Vector2.zero);
            e.delta = delta;
            return e;
        }
    }
}
