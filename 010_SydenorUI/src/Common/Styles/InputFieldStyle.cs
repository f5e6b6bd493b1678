/*
 * Holds the look of an input field: height, inset, background, label style, text and placeholder
 * colours and caret width. The constructor sets each value once, and get-only properties expose
 * them.
 */
using UnityEngine;

namespace Sydenor.UI.Common.Styles
{
    public class InputFieldStyle
    {
        public float Height { get; }
        public float Inset
        {
            get;
        }

        public Color BackgroundColor
        {
            get;
        }
        
        public LabelStyle LabelStyle
        {
            get;
        }
        
        public Color TextColor
        {
            get;
        }

        public Color PlaceholderColor
        {
            get;
        }
            
        public int CaretWidth
        {
            get;
        }
        
        /// <summary>
        /// When caretWidth is omitted it is 1, so callers that skip it get the same caret as
        /// callers that pass 1.
        /// </summary>
        public InputFieldStyle(float height, float inset, Color backgroundColor, LabelStyle labelStyle, Color textColor, Color placeholderColor,
            int caretWidth = 1)
        {
            Height = height;
            Inset = inset;
            BackgroundColor = backgroundColor;
            LabelStyle = labelStyle;
            TextColor = textColor;
            PlaceholderColor = placeholderColor;
            CaretWidth = caretWidth;
        }
    }
}
