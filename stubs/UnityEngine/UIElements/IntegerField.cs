// Stand-in for UnityEngine.UIElements.IntegerField (the engine's UI Toolkit): a text input field holding an integer.
using System.Globalization;

namespace UnityEngine.UIElements
{
    public class IntegerField : TextInputBaseField<int>
    {
        public new static readonly string ussClassName = "unity-integer-field";

        public IntegerField() : this(null)
        {
        }

        public IntegerField(string label, int maxLength = 1000) : base(label, maxLength)
        {
            AddToClassList(ussClassName);
            SetValueWithoutNotify(0);
        }

        protected override string ValueToString(int value) => value.ToString(CultureInfo.InvariantCulture);

        /// <summary>
        /// Only plain integers parse here, whereas Unity's field also evaluates math expressions
        /// such as 2+3.
        /// </summary>
        protected override int StringToValue(string str) => int.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : rawValue;
    }
}
