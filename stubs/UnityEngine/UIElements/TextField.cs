// Stand-in for UnityEngine.UIElements.TextField (the engine's UI Toolkit): a text input field whose value is its text.
namespace UnityEngine.UIElements
{
    public class TextField : TextInputBaseField<string>
    {
        public new static readonly string ussClassName = "unity-text-field";
        public new static readonly string labelUssClassName = ussClassName + "__label";
        public new static readonly string inputUssClassName = ussClassName + "__input";

        public TextField() : this(null)
        {
        }

        public TextField(string label) : this(label, -1, false, false, '*')
        {
        }

        public TextField(int maxLength, bool multiline, bool isPasswordField, char maskChar) : this(null, maxLength, multiline, isPasswordField, maskChar)
        {
        }

        public TextField(string label, int maxLength, bool multiline, bool isPasswordField, char maskChar) : base(label, maxLength)
        {
            AddToClassList(ussClassName);
            visualInput.AddToClassList(inputUssClassName);
            this.multiline = multiline;
            this.isPasswordField = isPasswordField;
            this.maskChar = maskChar;
            SetValueWithoutNotify(string.Empty);
        }

        public override string value
        {
            get => base.value;
            set
            {
                var s = value ?? string.Empty;
                if (maxLength >= 0 && s.Length > maxLength)
                    s = s.Substring(0, maxLength);
                base.value = s;
            }
        }

        protected override string ValueToString(string value) => value;

        protected override string StringToValue(string str) => str;
    }
}
