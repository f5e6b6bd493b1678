// Stand-in for UnityEngine.UIElements.BaseField<TValueType> (the engine's UI Toolkit): a labelled control holding a value;
// setting a different value sends a ChangeEvent from the old value to the new one.
using System.Collections.Generic;

namespace UnityEngine.UIElements
{
    public abstract class BaseField<TValueType> : BindableElement, INotifyValueChanged<TValueType>
    {
        public static readonly string ussClassName = "unity-base-field";
        public static readonly string labelUssClassName = ussClassName + "__label";
        public static readonly string inputUssClassName = ussClassName + "__input";
        public static readonly string noLabelVariantUssClassName = ussClassName + "--no-label";

        private TValueType m_Value;

        protected BaseField(string label, VisualElement visualInput)
        {
            focusable = true;
            AddToClassList(ussClassName);
            labelElement = new Label { focusable = true };
            labelElement.AddToClassList(labelUssClassName);
            this.label = label;
            this.visualInput = visualInput ?? new VisualElement();
            this.visualInput.AddToClassList(inputUssClassName);
            hierarchy.Add(this.visualInput);
        }

        internal VisualElement visualInput { get; }

        public Label labelElement { get; }

        // The label is shown (as the first child) only while it has text.
        public string label
        {
            get => labelElement.text;
            set
            {
                labelElement.text = value;
                bool show = !string.IsNullOrEmpty(value);
                if (show && labelElement.hierarchy.parent != this)
                    hierarchy.Insert(0, labelElement);
                else if (!show && labelElement.hierarchy.parent == this)
                    hierarchy.Remove(labelElement);
                EnableInClassList(noLabelVariantUssClassName, !show);
            }
        }

        protected TValueType rawValue
        {
            get => m_Value;
            set => m_Value = value;
        }

        public virtual TValueType value
        {
            get => m_Value;
            // This stub sends the ChangeEvent even while the field is in no panel; Unity then only
            // sets the value, with no event.
            set
            {
                if (EqualityComparer<TValueType>.Default.Equals(m_Value, value))
                    return;
                var previous = m_Value;
                SetValueWithoutNotify(value);
                if (EqualityComparer<TValueType>.Default.Equals(previous, m_Value))
                    return;
                using (var e = ChangeEvent<TValueType>.GetPooled(previous, m_Value))
                {
                    e.target = this;
                    SendEvent(e);
                }
            }
        }

        public virtual void SetValueWithoutNotify(TValueType newValue)
        {
            m_Value = newValue;
            MarkDirtyRepaint();
        }
    }
}
