/*
 * Wraps a TextMesh Pro input field in a view. Label serves as its text component and Placeholder
 * as its placeholder, both laid over the view inside Insets. Initialize creates the two labels
 * before the TMP_InputField so they can be wired in, and forwards the field's select, deselect and
 * submit events as this view's own events. LateUpdate keeps wasFocused and the placeholder's
 * visibility current once a frame. The Text setter and ActivateInputField also refresh the
 * placeholder straight away.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace PeldaRia.UI
{
    /// <summary>
    /// A view with a TMP_InputField whose text Label shows, inset by Insets; Placeholder shows
    /// while the text is empty (while editing too only when AlwaysShowPlaceholder is set).
    /// </summary>
    public class UIInputField : UIView
    {
        public class InputFieldEvent : UnityEvent<UIInputField> {}

        /// <summary>
        /// Tells whether the field was being edited when enter was pressed.
        /// </summary>
        public class EnterPressedEvent : UnityEvent<bool> {}

        private bool wasFocused;
        private Insets insets;

        public TMP_InputField InputFieldComponent { get; private set; }

        public UILabel Label { get; private set; }

        public UILabel Placeholder { get; private set; }

        public InputFieldEvent OnSelected = new InputFieldEvent();

        public InputFieldEvent OnDeselected = new InputFieldEvent();

        public EnterPressedEvent OnEnterPressed = new EnterPressedEvent();

        public TMP_InputField.OnChangeEvent OnValueChanged
        {
            get => InputFieldComponent.onValueChanged;
            set => InputFieldComponent.onValueChanged = value;
        }

        public string Text
        {
            get => InputFieldComponent.text;
            set
            {
                InputFieldComponent.text = value;
                // Checked at once, so a new text hides or shows the placeholder in the same frame.
                UpdatePlaceholder();
            }
        }

        public string PlaceholderText
        {
            get => Placeholder.Text;
            set => Placeholder.Text = value;
        }

        /// <summary>
        /// Read only in UpdatePlaceholder, so a change shows at the next LateUpdate or text change.
        /// </summary>
        public bool AlwaysShowPlaceholder { get; set; }

        public Insets Insets
        {
            get => insets;
            set
            {
                insets = value;
                NeedsLayoutChildren = true;
            }
        }

        public int CaretWidth
        {
            get => InputFieldComponent.caretWidth;
            set => InputFieldComponent.caretWidth = value;
        }

        public TMP_InputField.ContentType ContentType
        {
            get => InputFieldComponent.contentType;
            set => InputFieldComponent.contentType = value;
        }

        public TouchScreenKeyboardType KeyboardType
        {
            get => InputFieldComponent.keyboardType;
            set => InputFieldComponent.keyboardType = value;
        }

        public bool OnFocusedSelectAll
        {
            get => InputFieldComponent.onFocusSelectAll;
            set => InputFieldComponent.onFocusSelectAll = value;
        }

        /// <summary>
        /// True while the field is being edited.
        /// </summary>
        public bool IsFocused => InputFieldComponent.isFocused;

        /// <summary>
        /// True when the field was being edited at the end of the last frame, so also during the
        /// frame in which editing ended.
        /// </summary>
        public bool WasFocused => wasFocused;

        public void ActivateInputField()
        {
            InputFieldComponent.ActivateInputField();
            // Refreshes at once instead of waiting for LateUpdate.
            UpdatePlaceholder();
        }

        protected override void Initialize()
        {
            base.Initialize();

            Label = Create<UILabel>(transform, "Text");
            Placeholder = Create<UILabel>(transform, "Placeholder");

            InputFieldComponent = AddComponent<TMP_InputField>();
            InputFieldComponent.targetGraphic = ImageComponent;
            InputFieldComponent.textComponent = Label.TextComponent;
            InputFieldComponent.placeholder = Placeholder.TextComponent;
            // These listeners drop the field's string and pass this view instead.
            InputFieldComponent.onSelect.AddListener(_ => OnSelected.Invoke(this));
            InputFieldComponent.onDeselect.AddListener(_ => OnDeselected.Invoke(this));
            // WasFocused covers a submit raised in the frame in which editing ended, when
            // IsFocused already reads false.
            InputFieldComponent.onSubmit.AddListener(_ => OnEnterPressed.Invoke(IsFocused || WasFocused));

            // Set through the property, so the labels get laid out with zero insets.
            Insets = Insets.zero;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            foreach (var label in new[] { Label, Placeholder })
            {
                // Label and Placeholder get the same rect, so the placeholder sits where typed
                // text will appear.
                label.Size = new Vector2(Width - Insets.leftRight, Height - Insets.topBottom);
                label.Position = new Vector2(Insets.left, Insets.top);
            }
        }

        protected override void LateUpdate()
        {
            base.LateUpdate();

            wasFocused = IsFocused;
            UpdatePlaceholder();
        }

        private void UpdatePlaceholder()
        {
            // Null text counts as empty here.
            Placeholder.Active = string.IsNullOrEmpty(Text) && (AlwaysShowPlaceholder || !IsFocused);
        }
    }
}
