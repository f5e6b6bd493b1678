// Stand-in for UnityEngine.UIElements.TextElement (the engine's UI Toolkit): an element that shows a text (kept, not drawn; the
// layout estimates its size from the font size). Setting value sends a ChangeEvent<string>; setting text does not.
using System.Collections.Generic;

namespace UnityEngine.UIElements
{
    public class TextElement : BindableElement, INotifyValueChanged<string>
    {
        public static readonly string ussClassName = "unity-text-element";

        private string m_Text = string.Empty;

        public TextElement()
        {
            AddToClassList(ussClassName);
        }

        public virtual string text
        {
            get => m_Text;
            set
            {
                value ??= string.Empty;
                if (m_Text == value)
                    return;
                m_Text = value;
                MarkDirtyRepaint();
            }
        }

        public bool enableRichText { get; set; } = true;

        public bool parseEscapeSequences { get; set; }

        public bool displayTooltipWhenElided { get; set; } = true;

        // Whether the text is cut short with an ellipsis: it is when its estimated width exceeds the element's.
        public bool isElided
        {
            get
            {
                if (resolvedStyle.textOverflow != TextOverflow.Ellipsis || float.IsNaN(contentRect.width))
                    return false;
                return MeasureTextSize(text, 0f, MeasureMode.Undefined, 0f, MeasureMode.Undefined).x > contentRect.width;
            }
        }

        public string value
        {
            get => text;
            set
            {
                if (text == value)
                    return;
                using (var e = ChangeEvent<string>.GetPooled(text, value))
                {
                    e.target = this;
                    SetValueWithoutNotify(value);
                    SendEvent(e);
                }
            }
        }

        public virtual void SetValueWithoutNotify(string newValue) => text = newValue;

        // The estimated size of a text in this element's font size (no font is read).
        public Vector2 MeasureTextSize(string textToMeasure, float width, MeasureMode widthMode, float height, MeasureMode heightMode)
        {
            if (string.IsNullOrEmpty(textToMeasure))
                return Vector2.zero;
            float fontSize = resolvedStyle.fontSize;
            float w = 0f;
            var lines = textToMeasure.Split('\n');
            foreach (var line in lines)
                w = Mathf.Max(w, line.Length * fontSize * 0.55f);
            return new Vector2(w, lines.Length * fontSize * 1.25f);
        }

        public enum MeasureMode
        {
            Undefined = 0,
            Exactly = 1,
            AtMost = 2
        }
    }
}
