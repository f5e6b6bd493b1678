// Stand-in for TMPro.TMP_InputField (TextMesh Pro): an editable text. Activating it focuses it
// (and selects it in the current EventSystem); deactivating or losing the selection ends the
// edit and invokes onEndEdit. Setting text invokes onValueChanged when it changes. There is no
// keyboard here, so only code edits it.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        private string textField = string.Empty;
        private bool focused;

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();

        public string text
        {
            get => textField;
            set => SetText(value, true);
        }

        public bool isFocused => focused;

        public void SetTextWithoutNotify(string input) => SetText(input, false);

        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable())
                return;
            focused = true;
            if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject != gameObject)
                EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public void DeactivateInputField()
        {
            if (!focused)
                return;
            focused = false;
            onEndEdit.Invoke(textField);
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
        }

        protected override void OnDisable()
        {
            focused = false;
            base.OnDisable();
        }

        private void SetText(string value, bool sendCallback)
        {
            value = value ?? string.Empty;
            if (textField == value)
                return;
            textField = value;
            if (sendCallback)
                onValueChanged.Invoke(textField);
        }
    }
}
