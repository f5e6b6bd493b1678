// Stand-in for UnityEngine.UIElements.EventBase<T> (the engine's UI Toolkit): an event type with its own type id; GetPooled hands
// out a fresh instance (nothing is pooled).
namespace UnityEngine.UIElements
{
    public abstract class EventBase<T> : EventBase where T : EventBase<T>, new()
    {
        private static readonly long typeId = RegisterEventType();

        public static long TypeId() => typeId;

        public override long eventTypeId => typeId;

        public static T GetPooled()
        {
            var e = new T();
            return e;
        }

        protected override void Init()
        {
            base.Init();
        }

        public override void Dispose() { }
    }
}
