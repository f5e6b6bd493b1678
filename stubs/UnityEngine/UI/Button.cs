// Stand-in for UnityEngine.UI.Button (the engine's UI module): a selectable whose click or submit
// invokes onClick when it is active and interactable.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
                Press();
        }

        public virtual void OnSubmit(BaseEventData eventData) => Press();

        private void Press()
        {
            if (!IsActive() || !IsInteractable())
                return;
            onClick.Invoke();
        }
    }
}
