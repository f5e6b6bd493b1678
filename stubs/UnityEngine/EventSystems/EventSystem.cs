// Stand-in for UnityEngine.EventSystems.EventSystem (the engine's UI module): the current event
// system and its selected object; selecting sends OnDeselect to the old object's handlers and
// OnSelect to the new one's. No input is read.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private GameObject selected;
        private bool selectionGuard;

        public static EventSystem current { get; set; }

        public GameObject currentSelectedGameObject => selected;

        public bool alreadySelecting => selectionGuard;

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (selectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            selectionGuard = true;
            try
            {
                if (selected == this.selected)
                    return;
                var old = this.selected;
                this.selected = selected;
                if (old != null)
                {
                    // Disabled handlers are called too here, while Unity sends OnDeselect and
                    // OnSelect only to active, enabled ones.
                    foreach (var handler in old.GetComponents<IDeselectHandler>())
                        handler.OnDeselect(pointer);
                }
                if (selected != null)
                {
                    foreach (var handler in selected.GetComponents<ISelectHandler>())
                        handler.OnSelect(pointer);
                }
            }
            finally
            {
                selectionGuard = false;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (current == null)
                current = this;
        }

        protected override void OnDisable()
        {
            // Disabling the current one leaves current null here, while Unity falls back to
            // another enabled event system.
            if (current == this)
                current = null;
            base.OnDisable();
        }

        // The first enabled input module on the event system's object.
        public BaseInputModule currentInputModule
        {
            get
            {
                foreach (var module in GetComponents<BaseInputModule>())
                {
                    if (module.isActiveAndEnabled)
                        return module;
                }
                return null;
            }
        }
    }
}
