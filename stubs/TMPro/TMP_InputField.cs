// Stand-in for TMPro.TMP_InputField (TextMesh Pro): an editable text. Activating it focuses it
// (and selects it in the current EventSystem); deactivating or losing the selection ends the edit
// and invokes onEndEdit. Setting text (cut to characterLimit when there is one) invokes
// onValueChanged when it changes; selecting and deselecting invoke onSelect and onDeselect. There
// is no keyboard here, so only code edits it.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        public enum ContentType
        {
            Standard,
            Autocorrected,
            IntegerNumber,
            DecimalNumber,
            Alphanumeric,
            Name,
            EmailAddress,
            Password,
            Pin,
            Custom
        }

        public enum LineType
        {
            SingleLine,
            MultiLineSubmit,
            MultiLineNewline
        }

        public enum CharacterValidation
        {
            None,
            Digit,
            Integer,
            Decimal,
            Alphanumeric,
            Name,
            Regex,
            EmailAddress,
            CustomValidator
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SelectionEvent : UnityEvent<string>
        {
        }

        private string textField = string.Empty;
        private int characterLimitField;
        private bool focused;

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();

        public SubmitEvent onSubmit { get; set; } = new SubmitEvent();

        public SelectionEvent onSelect { get; set; } = new SelectionEvent();

        public SelectionEvent onDeselect { get; set; } = new SelectionEvent();

        public TMP_Text textComponent { get; set; }

        public Graphic placeholder { get; set; }

        /// <summary>
        /// Setting the content type changes nothing else in this stub, unlike TextMesh Pro, whose
        /// setter also sets the line type, character validation and keyboard type that the content
        /// type calls for.
        /// </summary>
        public ContentType contentType { get; set; }

        public LineType lineType { get; set; }

        public CharacterValidation characterValidation { get; set; }

        public TouchScreenKeyboardType keyboardType { get; set; }

        /// <summary>
        /// This stub keeps the width but draws no caret, unlike TextMesh Pro, which draws the caret
        /// this many pixels wide.
        /// </summary>
        public int caretWidth { get; set; } = 1;

        /// <summary>
        /// This stub keeps the flag but ignores it: activating the field selects no text, whereas
        /// TextMesh Pro selects all of the text on focus when the flag is set.
        /// </summary>
        public bool onFocusSelectAll { get; set; } = true;

        public int characterLimit
        {
            get => characterLimitField;
            set
            {
                characterLimitField = Math.Max(0, value);
                SetText(textField, true);
            }
        }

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

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            onSelect.Invoke(textField);
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
            onDeselect.Invoke(textField);
        }

        protected override void OnDisable()
        {
            focused = false;
            base.OnDisable();
        }

        private void SetText(string value, bool sendCallback)
        {
            value = value ?? string.Empty;
            if (characterLimitField > 0 && value.Length > characterLimitField)
                value = value.Substring(0, characterLimitField);
            if (textField == value)
                return;
            textField = value;
            if (textComponent != null)
                textComponent.text = value;
            if (sendCallback)
                onValueChanged.Invoke(textField);
        }
    }
}
