// Stand-in for UnityEngine.UIElements.GeometryChangedEvent (the engine's UI Toolkit): the element's layout rectangle changed (sent by the panel's layout pass).
namespace UnityEngine.UIElements
{
    public sealed class GeometryChangedEvent : EventBase<GeometryChangedEvent>
    {
        public Rect oldRect { get; private set; }
        public Rect newRect { get; private set; }

        public static GeometryChangedEvent GetPooled(Rect oldRect, Rect newRect)
        {
            var e = GetPooled();
            e.oldRect = oldRect;
            e.newRect = newRect;
            return e;
        }

        protected override void Init()
        {
            base.Init();
            oldRect = Rect.zero;
            newRect = Rect.zero;
        }
    }
}
