// Stand-in for UnityEngine.UIElements.TextInputBaseField<TValueType> (the engine's UI Toolkit): a field edited as text (no
// keyboard is read: the value and text are set by the code), with its cursor and selection indices.
namespace UnityEngine.UIElements
{
    public abstract class TextInputBaseField<TValueType> : BaseField<TValueType>, ITextEdition
    {
        public new static readonly string ussClassName = "unity-base-text-field";
        public new static readonly string labelUssClassName = ussClassName + "__label";
        public new static readonly string inputUssClassName = ussClassName + "__input";
        public static readonly string textInputUssName = "unity-text-input";
        public static readonly string innerComponentsModifierName = "--inner-input-field-component";

        private int m_MaxLength = -1;

        protected TextInputBaseField(string label, int maxLength) : base(label, new TextElement { name = textInputUssName, pickingMode = PickingMode.Ignore })
        {
            AddToClassList(ussClassName);
            visualInput.AddToClassList(inputUssClassName);
            m_MaxLength = maxLength;
            textElement = (TextElement)visualInput;
            textElement.AddToClassList(TextElement.ussClassName + innerComponentsModifierName);
        }

        internal TextElement textElement { get; }

        public string text
        {
            get => textElement.text;
            protected set
            {
                var s = value ?? string.Empty;
                if (m_MaxLength >= 0 && s.Length > m_MaxLength)
                    s = s.Substring(0, m_MaxLength);
                textElement.text = s;
                cursorIndex = selectIndex = s.Length;
            }
        }

        public bool isReadOnly { get; set; }

        public bool isDelayed { get; set; }

        public bool isPasswordField { get; set; }

        public char maskChar { get; set; } = '*';

        public bool multiline { get; set; }

        public string placeholder { get; set; }

        public bool hidePlaceholderOnFocus { get; set; }

        public int maxLength
        {
            get => m_MaxLength;
            set => m_MaxLength = value;
        }

        public int cursorIndex { get; set; }

        public int selectIndex { get; set; }

        public ITextEdition textEdition => this;

        public TouchScreenKeyboard touchScreenKeyboard { get; internal set; }

        public TouchScreenKeyboardType keyboardType { get; set; }

        public bool hideMobileInput { get; set; }

        public void SelectAll()
        {
            selectIndex = 0;
            cursorIndex = text.Length;
        }

        public void SelectRange(int cursorIndex, int selectionIndex)
        {
            this.cursorIndex = Mathf.Clamp(cursorIndex, 0, text.Length);
            selectIndex = Mathf.Clamp(selectionIndex, 0, text.Length);
        }

        protected abstract string ValueToString(TValueType value);

        protected abstract TValueType StringToValue(string str);

        public override void SetValueWithoutNotify(TValueType newValue)
        {
            base.SetValueWithoutNotify(newValue);
            text = ValueToString(rawValue);
        }
    }
}
