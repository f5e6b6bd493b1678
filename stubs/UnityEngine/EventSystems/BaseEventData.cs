// Stand-in for UnityEngine.EventSystems.BaseEventData (the engine's UI module): the data of an
// event sent by the event system; a handler may mark it used.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        private readonly EventSystem eventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            this.eventSystem = eventSystem;
        }

        public bool used { get; private set; }

        public void Use() => used = true;

        public void Reset() => used = false;

        public GameObject selectedObject
        {
            get => eventSystem?.currentSelectedGameObject;
            set => eventSystem?.SetSelectedGameObject(value, this);
        }
    }
}
